// B1-B10: gyros, workshop, shop and purchases, played from the start as a person plays them.
// Buttons that also close their pop-up are typed as both calls (e.g. SelectGyroData, ClosePopUp).
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

/// <summary>
/// Each test plays its own uniquely named player, either new at home or returning with changed
/// items, then checks the screen and the server's record through Player and Play.Count.
/// </summary>
public class WorkshopTests
{
    /// <summary>
    /// The assignment inside the call both fills the out parameter and passes the new name on, so
    /// the test can look the player up later.
    /// </summary>
    static GameSession AtHome(string prefix, out string name) => Play.AtHome(name = Play.UniqueName(prefix));

    // A player whose items have since changed (earned in battles, which are not this area's, or
    // spent: a negative count), starting the game again.
    static GameSession Returning(string prefix, string changes, out string name, System.Action<User> since = null)
    {
        // Changes are code,count pairs joined by semicolons, e.g. "IM003,-1;IM015,1" takes one
        // IM003 and gives one IM015. The optional since callback runs after them for changes that
        // are not item counts, such as the daily dates in B10.
        State st = GameSession.Server.State;
        return Play.Returning(name = Play.UniqueName(prefix), u =>
        {
            foreach (var item in State.ParseItems(changes))
                if (item.Value < 0) st.Take(u, item.Key, -item.Value);
                else st.Give(u, item.Key, item.Value);
            since?.Invoke(u);
        });
    }

    static User Player(string name)
    {
        State st = GameSession.Server.State;
        // Locks the shared State during the nickname lookup; tests then read the returned User's
        // Gyro, Potions, Chips and Gyros.
        lock (st) return st.ByNick(name);
    }

    [Fact]
    public void B1_GyroListAndAGyrosStatsSkillsAndEvolutionNeeds()
    {
        using GameSession game = AtHome("b1", out _);
        game.Run("tap UiHome.ShowManageGyroList");
        Assert.Contains("lblGyroName \"Nova\"", game.WaitFor("lblHaveGyro \"1 OF 12\""));
        // The owned view opens Tempest, showing 0 of the 125 parts its Mega evolution needs; B5
        // supplies exactly 125 to evolve it.
        game.Run("click toggleOwned", "tap GyroListItem.ClickBtn");
        string info = game.WaitFor("lblEvoRequiment \"0/125\"");
        Assert.Contains("ManageGyroInfo(Clone)/lblGyroName \"TEMPEST\"", info);
        Assert.Contains("skillInfos_0/skillName \"Tempest Strike\"", info);
        Assert.Contains("skillInfos_2/lockedText \"Evolve to Giga to unlock\"", info);
        Assert.Contains("descriptionItemPartsLabel \"Evolves Tempest to Mega.\"", info);
    }

    [Fact]
    public void B2_EquipAnotherOwnedGyro()
    {
        using GameSession game = Returning("b2", "GD034,1", out string name);
        game.Run("tap UiHome.ShowManageGyroList", "click kiloToggle", "tap GyroListItem.ClickBtn");
        game.WaitFor("ManageGyroInfo(Clone)/lblGyroName \"VORTEX\"");
        game.Run("click prevBtn");
        game.WaitFor("ManageGyroInfo(Clone)/lblGyroName \"NOVA\"");
        game.WaitFor("ManageGyroInfo(Clone)/equipButton [button]");
        game.Run("tap UiManageGyroInfo.EquipGyro", "wait 1", "tap UiHeader.ClickBackButton");
        string list = game.WaitFor("lblHaveGyro \"2 OF 4\"");
        // The equipped marker "E" must sit on the line just before Nova's name, and the pattern
        // accepts either line ending.
        Assert.Matches(new Regex("labelIndicatorEquipped \"E\"\r?\n[^\n]*lblGyroName \"Nova\""), list);
        game.Run("tap UiHeader.ClickBackButton");
        game.WaitFor("Home(Clone)/lblGyroName \"NOVA\"");
        // Equipping Nova makes GD034 the player's gyro on the server too.
        Assert.Equal("GD034", Player(name).Gyro);

        // In the owned view the arrows go through the owned gyros.
        game.Run("tap UiHome.ShowManageGyroList", "click toggleOwned", "tap GyroListItem.ClickBtn");
        game.WaitFor("ManageGyroInfo(Clone)/lblGyroName \"TEMPEST\"");
        // With two owned gyros, next from Tempest lands on Nova.
        game.Run("click nextBtn");
        game.WaitFor("ManageGyroInfo(Clone)/lblGyroName \"NOVA\"");
    }

    [Fact]
    public void B3_EquipPotionsInTheTwoSlots()
    {
        using GameSession game = AtHome("b3", out string name);
        // Index 0 opens the first potion slot, and the first listed potion is the Repair Kit.
        game.Run("tap UiHome.ShowWorkshopMenu", "wait 1", "tap UiWorkshopMenu.OpenAugmentation", "tap UiWorkshopMenu.OpenChoosePotion 0",
            "wait 0.3", "click itemListPrefab(Clone)/button");
        game.WaitFor("lblPotionSelectedname \"REPAIR KIT\"");
        game.Run("tap UiWorkshopMenu.SelectEquipPotion", "tap UiWorkshopMenu.SetPotion", "tap UiWorkshopMenu.ClosePopUp");
        game.WaitFor("itemEquippedScrpt/labels_0 \"Repair Kit\"");
        // Potions holds one code per slot, with an empty string for an empty slot.
        Assert.Equal(new[] { "IM046", "" }, Player(name).Potions);

        // Moved to the second slot: the first is emptied, then the potion picked for the second.
        game.Run("tap UiWorkshopMenu.OpenChoosePotion 0", "tap UiWorkshopMenu.EmptySlotPotion", "tap UiWorkshopMenu.SetPotion",
            "tap UiWorkshopMenu.ClosePopUp", "wait 0.5", "tap UiWorkshopMenu.OpenChoosePotion 1", "wait 0.3", "click itemListPrefab(Clone)/button",
            "tap UiWorkshopMenu.SelectEquipPotion", "tap UiWorkshopMenu.SetPotion", "tap UiWorkshopMenu.ClosePopUp");
        game.WaitFor("itemEquippedScrpt/labels_1 \"Repair Kit\"");
        // After the move the first slot is empty and the second holds IM046, the Repair Kit code
        // seen above.
        Assert.Equal(new[] { "", "IM046" }, Player(name).Potions);

        // The gyro's page shows what it carries.
        game.Run("tap UiHeader.ClickBackButton", "wait 0.5", "tap UiHome.ShowManageGyroList", "click toggleOwned", "tap GyroListItem.ClickBtn");
        string info = game.WaitFor("ManageGyroInfo(Clone)/itemEquippedScrpt/labels_1 \"Repair Kit\"");
        // Only a filled slot gets a label, so the emptied first slot has no labels_0 line.
        Assert.DoesNotContain("labels_0", info);
    }

    [Fact]
    public void B4_EquipAChipAndALockedSlotAsksForBitsItsPriceNeeds()
    {
        using GameSession game = AtHome("b4", out string name);
        game.Run("tap UiHome.ShowWorkshopMenu", "wait 1", "tap UiWorkshopMenu.OpenAugmentation", "tap UiWorkshopMenu.OpenChooseAugmented 0",
            "wait 0.3", "click itemListPrefab(Clone)/button");
        game.WaitFor("lblAugmentedName \"POWER CHIP\"");
        game.Run("tap UiWorkshopMenu.SelectAugmentedChip", "tap UiWorkshopMenu.SetAugmented", "tap UiWorkshopMenu.ClosePopUp");
        game.WaitFor("nameAugmentedChip_0 \"Power Chip\"");
        // Per slot: IM120 is the chip in the first, 0 is the open empty second, and -1 marks each
        // of the three locked ones.
        Assert.Equal("IM120;0;-1;-1;-1", string.Join(";", Player(name).Chips));

        // 1500 bits do not pay the third slot's 4096: the code's message, then its shop offer.
        game.Run("tap UiWorkshopMenu.OpenChooseAugmented 2");
        game.WaitFor("labelPriceSlot \"4096\"");
        game.Run("tap UiWorkshopMenu.UnlockAugmentedSlot", "tap UiWorkshopMenu.ClosePopUp");
        game.WaitFor("lblMessageTitle \"NOT ENOUGH BITS\"");
        game.Run("wait 0.5", "tap UiMessagePopup.YesButton");
        game.WaitFor("lblItemName \"BIT PACK XS\"");
        // The refused unlock leaves the third slot at -1, still locked.
        Assert.Equal("-1", Player(name).Chips[2]);
    }

    [Fact]
    public void B4_OpenALockedChipSlotForItsPrice()
    {
        using GameSession game = Returning("b4o", "IM001,5000", out string name);
        game.Run("tap UiHome.ShowWorkshopMenu", "wait 1", "tap UiWorkshopMenu.OpenAugmentation", "tap UiWorkshopMenu.OpenChooseAugmented 2");
        game.WaitFor("labelPriceSlot \"4096\"");
        game.Run("tap UiWorkshopMenu.UnlockAugmentedSlot", "tap UiWorkshopMenu.ClosePopUp");
        // 1500 starting bits plus the 5000 given make 6500, and paying 4096 leaves 2404, on screen
        // and in the IM001 count.
        string screen = game.WaitFor("lblAmountBit \"2404\"");
        Assert.DoesNotContain("nameAugmentedChip_2 \"Locked\"", screen);
        Assert.Contains("nameAugmentedChip_3 \"Locked\"", screen);
        // The third slot goes from -1 to 0, open and empty.
        Assert.Equal("0", Player(name).Chips[2]);
        Assert.Equal(2404, Play.Count(name, "IM001"));
        // The next slot costs 16000.
        game.Run("tap UiWorkshopMenu.OpenChooseAugmented 3");
        game.WaitFor("labelPriceSlot \"16000\"");
    }

    [Fact]
    public void B5_BuildAGyroFromItsBlueprintAndEvolveAGyroWithItsParts()
    {
        using GameSession game = Returning("b5", "IM003,-1;IM061,-1;IM015,1;IM020,125", out string name);
        game.Run("tap UiHome.ShowWorkshopMenu", "wait 1", "tap UiWorkshopMenu.OpenBuild", "tap ItemListWorkshop.ShowDescription");
        game.WaitFor("itemName \"NOVA BLUEPRINT\"");
        game.Run("tap UiWorkshopMenu.BuildBlueprint");
        game.WaitFor("lblGetGyro \"You got Nova!\"");
        Assert.Contains("GD034", Player(name).Gyros);
        // Building spends the single blueprint and adds GD034 to the owned gyros.
        Assert.Equal(0, Play.Count(name, "IM015"));

        game.Run("tap UiConvert.BackButton", "wait 0.5", "tap UiHeader.ClickBackButton", "wait 0.5", "tap UiHome.ShowManageGyroList",
            "click toggleOwned", "tap GyroListItem.ClickBtn");
        game.WaitFor("lblEvoRequiment \"125/125\"");
        game.Run("tap UiManageGyroInfo.EvolveButton");
        game.WaitFor("lblGetGyro \"Tempest evolved to <color=#BA68C8>Mega</color>!\"");
        Assert.Contains("GD005", Player(name).Gyros);
        // Evolving adds GD005 and spends all 125 IM020.
        Assert.Equal(0, Play.Count(name, "IM020"));
    }

    [Fact]
    public void B5_OpenAPackAndUseAnItem()
    {
        using GameSession game = Returning("b5p", "IM089,1", out string name);
        game.Run("tap UiHome.ShowWorkshopMenu", "wait 1", "click togglePack", "tap UiWorkshopMenu.OpenInventoryPack",
            "tap ItemListWorkshop.ShowDescription");
        game.WaitFor("itemName \"BIT PACK S\"");
        game.Run("tap UiWorkshopMenu.OpenUnpack");
        game.WaitFor("unpackName \"BIT PACK S\"");
        game.Run("tap UiWorkshopMenu.Unpack");
        // The pack gives 3000 bits, raising 1500 to 4500, and the pack count falls from one to
        // zero.
        string got = game.WaitFor("youGotPopUp/containerItemUnpack1/itemsListPrefab(Clone)/amountLbl \"x3000\"");
        Assert.Contains("labelName \"Bit\"", got);
        game.WaitFor("lblAmountBit \"4500\"");
        Assert.Equal(0, Play.Count(name, "IM089"));
        Assert.Equal(4500, Play.Count(name, "IM001"));

        // A potion does nothing outside a battle: the server says so and keeps it.
        game.Run("tap UiWorkshopMenu.ClosePopUp", "click togglePotion", "tap UiWorkshopMenu.OpenInventoryPotion",
            "tap ItemListWorkshop.ShowDescription", "tap UiWorkshopMenu.UseItem");
        game.WaitFor("lblMessage \"This item cannot be used now\"");
        // The Repair Kit count stays at the 5 the player starts with.
        Assert.Equal(5, Play.Count(name, "IM046"));
    }

    [Fact]
    public void B6_SellAnItem()
    {
        using GameSession game = AtHome("b6", out string name);
        game.Run("tap UiHome.ShowWorkshopMenu", "wait 1", "click togglePotion", "tap UiWorkshopMenu.OpenInventoryPotion",
            "tap ItemListWorkshop.ShowDescription", "tap UiWorkshopMenu.OpenSellItem", "tap UiWorkshopMenu.AddSellQuantity");
        // One AddSellQuantity raises the amount from one to two, and two at 20 bits each read 40.
        game.WaitFor("lblSellPrice \"40\"");
        game.Run("tap UiWorkshopMenu.SellItem");
        string screen = game.WaitFor("lblAmountBit \"1540\"");
        Assert.Contains("sold \"Sold for 40 Bit\"", screen);
        game.WaitFor("amountLabel \"3\"");
        Assert.Equal(3, Play.Count(name, "IM046"));
        // Two of the five potions are sold: the count goes 5 to 3 and bits 1500 to 1540.
        Assert.Equal(1540, Play.Count(name, "IM001"));

        // A cleared amount field sells the amount the buttons set: one as the popup opens.
        game.Run("tap UiWorkshopMenu.OpenSellItem", "type inputFieldSell", "tap UiWorkshopMenu.SellItem");
        game.WaitFor("lblAmountBit \"1560\"");
        // One potion sells for 20 bits: 1540 to 1560, and 3 to 2.
        Assert.Equal(2, Play.Count(name, "IM046"));
    }

    [Fact]
    public void B7_ConvertGyroDataWithARandomBlueprint()
    {
        using GameSession game = AtHome("b7", out string name);
        game.Run("tap UiHome.ShowWorkshopMenu", "wait 1", "tap UiWorkshopMenu.OpenConvert", "tap UiWorkshopMenu.OpenChooseRandomBlueprint",
            "wait 0.3", "click itemListPrefab(Clone)/button", "tap UiWorkshopMenu.SelectRandomBlueprint", "tap UiWorkshopMenu.ClosePopUp",
            "tap UiWorkshopMenu.OpenChooseGyroData", "wait 0.3", "click itemListPrefab(Clone)/button", "tap UiWorkshopMenu.SelectGyroData",
            "tap UiWorkshopMenu.ClosePopUp");
        // With the first random blueprint and the first gyro data chosen, the promised result is
        // the Nova blueprint.
        game.WaitFor("getConvertName \"NOVA BLUEPRINT\"");
        game.Run("tap UiWorkshopMenu.ConvertGyroData");
        game.WaitFor("lblItemGetConvert \"NOVA BLUEPRINT\"");
        Assert.Equal(1, Play.Count(name, "IM015"));
        // Both inputs are spent, leaving none of IM003 or IM061, while one IM015 is gained.
        Assert.Equal(0, Play.Count(name, "IM003") + Play.Count(name, "IM061"));
    }

    [Fact]
    public void B7_TwentyFivePiecesMakeARandomBlueprint()
    {
        using GameSession game = Returning("b7p", "IM003,-1;IM061,-1;IM015,1;IM049,25", out string name);
        game.Run("tap UiHome.ShowWorkshopMenu", "wait 1", "tap UiWorkshopMenu.OpenConvert", "tap UiWorkshopMenu.OpenChooseRandomBlueprint");
        // Only the pieces can be picked; no gyro data is needed with them.
        game.WaitFor("containerRandomBlueprint/itemListPrefab(Clone)/amountLbl \"25\"");
        game.Run("wait 0.3", "click containerRandomBlueprint/itemListPrefab(Clone)/button", "tap UiWorkshopMenu.SelectRandomBlueprint",
            "tap UiWorkshopMenu.ClosePopUp");
        game.WaitFor("lblValueRandomBlueprint \"25/25\"");
        Assert.Contains("getConvertName \"RANDOM BLUEPRINT\"", game.Send("screen"));
        game.Run("tap UiWorkshopMenu.ConvertGyroData");
        game.WaitFor("lblItemGetConvert \"RANDOM BLUEPRINT\"");
        Assert.Equal(0, Play.Count(name, "IM049"));
        // All 25 pieces are spent for one IM003, the random blueprint named as the result.
        Assert.Equal(1, Play.Count(name, "IM003"));
    }

    [Fact]
    public void B8_ShopTabsAndABuyWithBitsAndOneThePlayerCannotPay()
    {
        using GameSession game = AtHome("b8", out string name);
        game.Run("tap UiHome.ShowShopMenu");
        game.WaitFor("lblItemName \"RANDOM BLUEPRINT\"");
        // Each pair is a tab's Show call and an item name that must appear on that tab. The loop
        // ends on the recommended tab, whose entry is bought next.
        foreach (string[] tab in new[] { new[] { "ShowCrystall", "210 CRYSTALS" }, new[] { "ShowBit", "BIT PACK XS" },
            new[] { "ShowEliteShop", "NOVA BLUEPRINT" }, new[] { "ShowPotionShop", "REPAIR KIT" }, new[] { "ShowAugChip", "SURGE CHIP" },
            new[] { "ShowBattleShop", "NOVA GIGA PART" }, new[] { "ShowRecommend", "RANDOM GYRO DATA" } })
        {
            game.Run("tap UiShopMenu." + tab[0]);
            game.WaitFor("lblItemName \"" + tab[1] + "\"");
        }
        game.Run("click shopRecommendPrefab(Clone)/button");
        game.WaitFor("popUpPrice \"200\"");
        game.Run("tap UiShopMenu.MaxBuy", "tap UiShopMenu.BuyItem");
        // After MaxBuy the purchase is two random blueprints, which leaves 600 bits.
        string bought = game.WaitFor("labelItemQuantity \"x2\"");
        Assert.Contains("labelItemName \"RANDOM BLUEPRINT\"", bought);
        game.WaitFor("lblAmountBit \"600\"");
        // The sum counts IM003 and IM015 together, so it is three whichever of them the bought
        // items add to.
        Assert.Equal(3, Play.Count(name, "IM003") + Play.Count(name, "IM015"));

        // A Nova blueprint costs crystals the player does not have.
        game.Run("tap UiShopMenu.ClosePurchasedPopUp", "tap UiShopMenu.ShowEliteShop", "wait 0.3", "click shopVerticalPrefab(Clone)/button",
            "tap UiShopMenu.BuyItem");
        game.WaitFor("lblMessageTitle \"NOT ENOUGH CRYSTALS\"");
        // Nothing is added to IM004 when the buy is refused.
        Assert.Equal(0, Play.Count(name, "IM004"));
    }

    [Fact]
    public void B8_BuyWithCrystalsAndBattleTokens()
    {
        using GameSession game = Returning("b8c", "IM087,100;IM174,50", out string name);
        game.Run("tap UiHome.ShowShopMenu", "wait 1", "tap UiShopMenu.ShowBit", "wait 0.3", "click shopHorizontalPrefab(Clone)/button");
        game.WaitFor("popUpPrice \"50\"");
        // A bit pack bought with crystals opens at once.
        game.Run("tap UiShopMenu.BuyItem");
        // The pack priced 50 crystals leaves 50 of the 100 given, and its 1000 bits arrive at
        // once: 1500 becomes 2500.
        game.WaitFor("lblAmountBit \"2500\"");
        Assert.Contains("lblAmountCrystal \"50\"", game.Send("screen"));
        Assert.Equal(2500, Play.Count(name, "IM001"));
        // Since the pack opens on purchase, no IM088 is held afterwards.
        Assert.Equal(0, Play.Count(name, "IM088"));

        game.Run("tap UiShopMenu.ClosePurchasedPopUp", "tap UiShopMenu.ShowBattleShop", "wait 0.3", "click shopVerticalPrefab(Clone)/button");
        game.WaitFor("popUpPrice \"7\"");
        game.Run("tap UiShopMenu.BuyItem");
        // The 7-token item leaves 43 of the 50 tokens given and adds one IM018.
        game.WaitFor("labelValueBattleToken \"43\"");
        Assert.Equal(1, Play.Count(name, "IM018"));
        Assert.Equal(43, Play.Count(name, "IM174"));
    }

    [Fact]
    public void B9_StorePacksAndOffersAnswerUnpaid()
    {
        using GameSession game = AtHome("b9", out string name);
        game.Run("tap UiHome.ShowShopMenu", "wait 1", "tap UiShopMenu.ShowCrystall");
        game.WaitFor("lblPriceIAP \"USD 0.99\"");
        // The store answers the crystal purchase as cancelled. The following checks show the
        // loading flag cleared and the crystals still at 0.
        Assert.Contains("[Purchasing] purchase crystal_210: cancelled", game.Run("click shopHorizontalPrefab(Clone)/button", "wait 0.5"));
        Assert.Contains("= False", game.Send("tap UIManager.IsLoadingProccesActive"));
        Assert.Contains("lblAmountCrystal \"0\"", game.Send("screen"));

        // The offer shows on the third return home from the gyro list.
        game.Run("tap UiHeader.ClickBackButton");
        // The back tap from the shop plus two gyro-list round trips make the three returns home
        // the offer needs.
        for (int i = 0; i < 2; i++)
            game.Run("wait 0.3", "tap UiHome.ShowManageGyroList", "wait 0.3", "tap UiHeader.ClickBackButton");
        game.WaitFor("OfferPopup(Clone)/priceItem \"USD 0.99\"");
        // Either pack may be the one offered, so the pattern accepts pr_pack_1 or pr_pack_2.
        Assert.Matches("purchase pr_pack_[12]: cancelled", game.Run("tap UiOfferPopup.BuyItem", "wait 0.5"));
        Assert.Contains("= False", game.Send("tap UIManager.IsLoadingProccesActive"));
        // The cancelled offer adds no crystals.
        Assert.Equal(0, Play.Count(name, "IM087"));
    }

    [Fact]
    public void B10_TheDailyRewardPopupAfterTheNews()
    {
        string name = Play.UniqueName("b10");
        using GameSession game = Play.NewPlayerAtHome(name);
        game.WaitFor("lblPlayerName \"" + name + "\"");
        // Closing the news popup brings up the reward list, whose 500 bits take the count to 1500.
        game.Run("wait 1", "tap UiNewsPopup.Hide");
        string reward = game.WaitFor("prefabList(Clone)/lblValue \"x500\"");
        Assert.Contains("prefabList(Clone)/lblItemName \"BIT\"", reward);
        game.WaitFor("lblAmountBit \"1500\"");
        game.Run("wait 0.5", "tap UiRewardPopup.Hide", "wait 1");
        // Once hidden, no reward entry remains on screen.
        Assert.DoesNotContain("prefabList(Clone)", game.Send("screen"));
    }

    [Fact]
    public void B10_ADailyRewardOfAHeldItemAddsToItsCount()
    {
        // The second day's reward is 2 of the potion the player holds 5 of.
        using GameSession game = Returning("b10h", "", out string name,
            u => u.DailyStart = u.DailyLast = System.DateTime.Today.AddDays(-1));
        game.Run("wait 1", "tap UiNewsPopup.Hide");
        game.WaitFor("prefabList(Clone)/lblValue \"x2\"");
        game.Run("wait 0.5", "tap UiRewardPopup.Hide", "tap UiHome.ShowWorkshopMenu", "wait 1", "click togglePotion",
            "tap UiWorkshopMenu.OpenInventoryPotion", "tap ItemListWorkshop.ShowDescription");
        // The 5 potions held plus the reward's 2 give 7, both on screen and on the server.
        game.WaitFor("amountLabel \"7\"");
        Assert.Equal(7, Play.Count(name, "IM046"));
    }
}
