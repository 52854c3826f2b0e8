/*
 * Keeps client-side views of game data. It filters the static tables reached through
 * X_Client.Instance.DatabaseManager, such as items, gyros, stages and evolutions. It also caches
 * lists that callers push in: social entries, shop and IAP offers, daily logins, counters, news,
 * achievements and missions. The static constructor builds the single instance reached through
 * Instance, and each Refresh/Get/Set method replaces one cached array that a matching getter later
 * returns. Social refreshes also raise events carrying the split friend, pending and blacklist
 * arrays. Many getters return null until their refresh has run, and several methods read arrays
 * that earlier calls must have filled, so call order matters.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DataViewManager
{
    public delegate void OnSocialRefreshed(N_Social[] friends, N_Social[] pendingFriends, N_Social[] blacklists);
    public delegate void OnSearchUserFinished(N_Social[] searchResult);

    /// <summary>
    /// Raised at the end of both RefreshSocial overloads and RefreshApplicationList, even when the
    /// input array was null, so listeners get the current cached arrays rather than the raw input.
    /// </summary>
    public event OnSocialRefreshed onSocialRefreshed;
    /// <summary>
    /// Raised by GotSearchResult with the unfiltered results; with no subscriber, GotSearchResult
    /// also skips its player-info filtering.
    /// </summary>
    public event OnSearchUserFinished onSearchUserFinished;

    /// <summary>
    /// These start as empty arrays, not null, so GetFriendList, GetApllicationList, GetBlackList
    /// and AddFriend work before any social refresh arrives.
    /// </summary>
    private N_Social[] friends = new N_Social[0];
    private N_Social[] pendingFriends = new N_Social[0];
    private N_Social[] blacklists = new N_Social[0];

    /// <summary>
    /// Potion definitions (item type 1) taken from the whole database table by Init; this is not
    /// the player's owned stock.
    /// </summary>
    private P_Item[] usableItems;

    /// <summary>
    /// One array per shop tab, rebuilt together by RefreshShopData and returned by GetShopItems;
    /// each is null until the first refresh.
    /// </summary>
    private P_Shop[] recommendShopItems;
    private P_Shop[] bitShopItems;
    private P_Shop[] eliteShopItems;
    private P_Shop[] potionShopItems;
    private P_Shop[] augChipShopItems;
    private P_Shop[] battleShopItems;

    private P_Item[] gyroDataItems;

    /// <summary>
    /// Non-promotional IAP offers, set by RefreshIAPData and returned by GetIAPItems.
    /// </summary>
    private B_IAP[] crystalShopItems;
    private N_DailyLogin[] dailyLogins;

    /// <summary>
    /// Filled by GetCounter, split by CounterType (1 here, 2 for missions); UpdateCounter and
    /// CompleteCounter change the entries in place.
    /// </summary>
    private N_Counter[] counterAchievement;
    private N_Counter[] counterMission;
    /// <summary>
    /// Claimed IDs, compared against achievement IDs in RefreshAchievementLis; null until
    /// GetCounterClaim receives a non-null array.
    /// </summary>
    private string[] counterClaim;

    private P_News[] newss;
    private B_Achievement[] achievements;
    private B_Mission[] missions;

    /// <summary>
    /// Running per-stat maximum across all gyros, shared statically and raised by InitMaxGyroStat.
    /// </summary>
    private static MaxGyro maxGyro;

    private static readonly DataViewManager instance;

    public static DataViewManager Instance
    {
        get
        {
            return instance;
        }
    }

    public static MaxGyro MaxGyro
    {
        get
        {
            return DataViewManager.maxGyro;
        }
    }

    /// <summary>
    /// Runs once before the first static member is used, so Instance and MaxGyro are never null;
    /// the private constructor below prevents other instances.
    /// </summary>
    static DataViewManager()
    {
        instance = new DataViewManager();
        maxGyro = new MaxGyro();
    }

    private DataViewManager()
    {
    }

    /// <summary>
    /// Returns the definitions cached by Init, not owned potions; null if Init has not run.
    /// </summary>
    public P_Item[] Potions
    {
        get
        {
            return usableItems;
        }
    }

    public P_News[] Newss
    {
        get
        {
            return newss;
        }
    }

    public B_Achievement[] Achievementss
    {
        get
        {
            return achievements;
        }
    }

    public B_Mission[] Missions
    {
        get
        {
            return missions;
        }
    }

    public string[] claimedId
    {
        get
        {
            return counterClaim;
        }
    }
    
    /// <summary>
    /// Pass-through lookups; what an unknown ID returns is decided by DatabaseManager.
    /// </summary>
    public P_Item GetItemByID(string id)
    {
        return X_Client.Instance.DatabaseManager.GetPItemByID(id);
    }
    
    public P_Gyro GetGyroByID(string id)
    {
        return X_Client.Instance.DatabaseManager.GetPGyroByID(id);
    }
    
    /// <summary>
    /// DatabaseManager.pItems must be loaded first; the table is filtered once, and later changes
    /// to it are only seen after Init runs again.
    /// </summary>
    public void Init()
    {
        UpdateAllAvailableItems();
    }

    /// <summary>
    /// Returns the live list built by RefreshIAPData, so callers that modify it change the cached
    /// promos; null before the first IAP refresh.
    /// </summary>
    public List<B_IAP> GetPromoIAP()
    {
        return promoIAP;
    }

    /// <summary>
    /// Splits owned items by item type ID into seven category arrays and hands all of them to
    /// UserDataManager in one call. Each predicate tests a different type ID, so an item lands in
    /// at most one category, and types with no predicate here (energy, type 4, for one) are not
    /// forwarded. Battle tokens (type 11) are not forwarded as items but pushed separately as a
    /// quantity.
    /// </summary>
    public void SetAllOwnedItems(P_Item[] items)
    {
        // Blueprint
        P_Item[] itemBlueprints = Array.FindAll(items, delegate (P_Item it) { return IsValidBlueprint(it); });
        // Part
        P_Item[] itemParts = Array.FindAll(items, delegate (P_Item ip) { return IsValidPart(ip); });
        // Potion
        P_Item[] itempPotions = Array.FindAll(items, delegate (P_Item ipt) { return IsValidPotion(ipt); });
        // Augmentation Chip
        P_Item[] augmentationChips = Array.FindAll(items, delegate (P_Item ia) { return IsValidAugmentationChip(ia); });
        // Random Pack
        P_Item[] itemRandomPack = Array.FindAll(items, delegate (P_Item ipc) { return IsValidPackItem(ipc); });
        // Battle Tools
        P_Item[] itemToolsItem = Array.FindAll(items, delegate (P_Item ipc) { return IsValidToolsItem(ipc); });
        // GyroDataItem
        P_Item[] itemGyroDatas = Array.FindAll(items, delegate (P_Item gdi) { return IsValidGyroData(gdi); });

        // During the tutorial, two entries have their quantities overwritten before forwarding:
        // blueprint IM003 becomes 1 and potion IM046 becomes 5, whatever the input held. An entry
        // is changed only if it is already in the owned list.
        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            for (int i = 0; i < itemBlueprints.Length; i++)
            {
                if (itemBlueprints[i].id == "IM003")
                {
                    itemBlueprints[i].quantity = 1;
                }
            }

            for (int i = 0; i < itempPotions.Length; i++)
            {
                if (itempPotions[i].id == "IM046")
                {
                    itempPotions[i].quantity = 5;
                }
            }
        }

        // Every type-11 item calls SetBattleToken with its quantity, so with several such entries
        // the last one wins; with none, the token value is left untouched.
        for (int i = 0; i < items.Length; i++)
        {
            if (IsValidBattleToken(items[i]))
            {
                UserDataManager.SetBattleToken(items[i].quantity);
            }
        }

        UserDataManager.Instance.SetAllOwnedItems(
            itemBlueprints, itemGyroDatas, itemParts, itempPotions, augmentationChips, itemRandomPack, itemToolsItem
        );
    }
    
    /// <summary>
    /// Uses the same type-1 test that SetAllOwnedItems applies to owned potions.
    /// </summary>
    private void UpdateAllAvailableItems()
    {
        P_Item[] items = X_Client.Instance.DatabaseManager.pItems;
        usableItems = Array.FindAll(items, delegate (P_Item item) { return IsValidPotion(item); });
    }

    public P_Vfx GetPVfxById(string id)
    {
        return X_Client.Instance.DatabaseManager.GetPVfxByID(id);
    }

    public P_Skill GetPSkillById(string id)
    {
        return X_Client.Instance.DatabaseManager.GetPSkillByID(id);
    }

    /// <summary>
    /// Sorts entries by STATUS and then notifies listeners. A null input leaves all three cached
    /// arrays as they were but still raises onSocialRefreshed. A status not listed in the switch is
    /// ignored.
    /// </summary>
    public void RefreshSocial(N_Social[] nSocials)
    {
        if (nSocials != null)
        {
            List<N_Social> friends = new List<N_Social>();
            List<N_Social> pendingFriends = new List<N_Social>();
            List<N_Social> blacklists = new List<N_Social>();

            // The locals shadow the fields of the same name; the fields are replaced only after
            // the whole input has been sorted.
            Array.ForEach(nSocials, delegate (N_Social nsoc)
            {
                switch (nsoc.STATUS)
                {
                    case Enums.SOCIAL_STATUS.APPROVE:
                        friends.Add(nsoc);
                        break;
                    // PENDING entries are not collected here, so pendingFriends becomes an empty
                    // array after this call; RefreshApplicationList is where pending entries are
                    // stored.
                    case Enums.SOCIAL_STATUS.PENDING:
                        break;
                    case Enums.SOCIAL_STATUS.BLACKLIST:
                        blacklists.Add(nsoc);
                        break;
                }
            });

            this.friends = friends.ToArray();
            this.pendingFriends = pendingFriends.ToArray();
            this.blacklists = blacklists.ToArray();
        }

        if (onSocialRefreshed != null)
        {
            onSocialRefreshed.Invoke(this.friends, this.pendingFriends, this.blacklists);
        }
    }

    /// <summary>
    /// Same sorting as the overload above, but it also reports a SocialResult to the given callback
    /// before the event fires. For a null nSocials the callback receives null, while the event
    /// still receives the cached arrays.
    /// </summary>
    public void RefreshSocial(N_Social[] nSocials, Action<SocialResult> onSyncSocialFinished)
    {
        SocialResult socialResult = null;
        if (nSocials != null)
        {
            List<N_Social> friends = new List<N_Social>();
            List<N_Social> pendingFriends = new List<N_Social>();
            List<N_Social> blacklists = new List<N_Social>();

            for (int i = 0; i < nSocials.Length; ++i)
            {
                switch (nSocials[i].STATUS)
                {
                    case Enums.SOCIAL_STATUS.APPROVE:
                        friends.Add(nSocials[i]);
                        break;
                    case Enums.SOCIAL_STATUS.PENDING:
                        break;
                    case Enums.SOCIAL_STATUS.BLACKLIST:
                        blacklists.Add(nSocials[i]);
                        break;
                }
            }

            this.friends = friends.ToArray();
            this.pendingFriends = pendingFriends.ToArray();
            this.blacklists = blacklists.ToArray();

            // Built from the fields just assigned, so it matches what the getters now return.
            socialResult = new SocialResult(
                this.friends, this.pendingFriends, this.blacklists
            );
        }

        // The callback runs before onSocialRefreshed is raised.
        if (onSyncSocialFinished != null)
        {
            onSyncSocialFinished(socialResult);
            onSyncSocialFinished = null;
        }

        if (onSocialRefreshed != null)
        {
            onSocialRefreshed.Invoke(this.friends, this.pendingFriends, this.blacklists);
        }
    }

    /// <summary>
    /// Counterpart of RefreshSocial for pending requests: only PENDING entries are kept and only
    /// pendingFriends is replaced. The friend and blacklist arrays from earlier refreshes go
    /// unchanged into the result and the event. For example, input [APPROVE a, PENDING b] sets
    /// pendingFriends to [b] and leaves friends as before.
    /// </summary>
    public void RefreshApplicationList(N_Social[] nSocials, Action<SocialResult> onSyncSocialFinished)
    {
        SocialResult socialResult = null;
        if (nSocials != null)
        {
            List<N_Social> pendingFriends = new List<N_Social>();
            for (int i = 0; i < nSocials.Length; ++i)
            {
                switch (nSocials[i].STATUS)
                {
                    case Enums.SOCIAL_STATUS.APPROVE:
                        break;
                    case Enums.SOCIAL_STATUS.PENDING:
                        pendingFriends.Add(nSocials[i]);
                        break;
                    case Enums.SOCIAL_STATUS.BLACKLIST:
                        break;
                }
            }
            this.pendingFriends = pendingFriends.ToArray();

            socialResult = new SocialResult(
                this.friends, this.pendingFriends, this.blacklists
            );
        }

        if (onSyncSocialFinished != null)
        {
            onSyncSocialFinished(socialResult);
            onSyncSocialFinished = null;
        }

        if (onSocialRefreshed != null)
        {
            onSocialRefreshed.Invoke(this.friends, this.pendingFriends, this.blacklists);
        }
    }

    /// <summary>
    /// Forwards results to listeners. Then, while the player info UI is active, it drops every
    /// result whose UserID already appears in the social menu's playersRequested and passes the
    /// rest to NotFriend. Nothing at all happens when onSearchUserFinished has no subscriber.
    /// </summary>
    public void GotSearchResult(N_Social[] searchResults)
    {
        if (onSearchUserFinished != null)
        {
            onSearchUserFinished.Invoke(searchResults);

            if (UIManager.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy)
            {
                if (searchResults != null && searchResults.Length != 0)
                {
                    // Copied into a list so entries can be removed without touching the array
                    // already given to listeners.
                    List<N_Social> tempSearchResult = new List<N_Social>();
                    for (int i = 0; i < searchResults.Length; i++)
                    {
                        tempSearchResult.Add(searchResults[i]);
                    }

                    // The first pass collects matching UserIDs; the break stops at the first
                    // request match, so each result adds its ID once.
                    List<int> playerRequestegedID = new List<int>();
                    for (int i = 0; i < tempSearchResult.Count; i++)
                    {
                        for (int j = 0; j < UIManager.Instance.GetSocialMenu().playersRequested.Count; j++)
                        {
                            if (tempSearchResult[i].UserID == UIManager.Instance.GetSocialMenu().playersRequested[j].UserID)
                            {
                                playerRequestegedID.Add(tempSearchResult[i].UserID);
                                break;
                            }
                        }
                    }

                    // The second pass removes, for each collected ID, the first result with that
                    // UserID. For example, results with IDs [7, 9, 12] and requested [9] leave [7,
                    // 12].
                    for (int i = 0; i < playerRequestegedID.Count; i++)
                    {
                        for (int j = 0; j < tempSearchResult.Count; j++)
                        {
                            if (tempSearchResult[j].UserID == playerRequestegedID[i])
                            {
                                tempSearchResult.Remove(tempSearchResult[j]);
                                break;
                            }
                        }
                    }

                    // When every result was already requested, NotFriend is not called rather than
                    // being called with an empty array.
                    if (tempSearchResult.Count == 0)
                    {
                        return;
                    }

                    N_Social[] _nSocials = new N_Social[tempSearchResult.Count];

                    for (int i = 0; i < _nSocials.Length; i++)
                    {
                        _nSocials[i] = tempSearchResult[i];
                    }

                    UIManager.Instance.GetUIPlayerInfo().NotFriend(_nSocials);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds all six tab arrays from scratch, so an item missing from the new list disappears
    /// from its tab; items must not be null. Items whose _Type is 2 are placed regardless of dates.
    /// Any other item is placed only while the current local time lies strictly between its open
    /// and close times.
    /// </summary>
    public void RefreshShopData(P_Shop[] items)
    {
        int len = items.Length;

        var listRecommendShopItems = new List<P_Shop>();
        var listBitShopItems = new List<P_Shop>();
        var listEliteShopItems = new List<P_Shop>();
        var listPotionShopItems = new List<P_Shop>();
        var listAugmentChipShopItems = new List<P_Shop>();
        var listBattleShopItemItems = new List<P_Shop>();

        DateTime current = DateTime.Now;
        for (int i = 0; i < len; i++)
        {
            // DateOpen and DateClose are milliseconds since the Unix epoch in UTC, converted to
            // local time so they compare with DateTime.Now. For example, DateOpen 0 and DateClose
            // 86400000 give a one-day window starting at the epoch.
            DateTime epoc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime dateOpen = epoc.AddMilliseconds(items[i].DateOpen).ToLocalTime();
            DateTime dateClose = epoc.AddMilliseconds(items[i].DateClose).ToLocalTime();

            if (items[i]._Type.Equals(2))
            {
                // Checks run in a fixed order of ShopTabID: 1, 3 (pack bits only), 4, 5, 6, 8, and
                // the item goes to the first that passes. A tab-3 item that is not a pack bit
                // fails every later check too and is dropped, as is any other tab ID.
                if (IsValidRecommendShopItems(items[i]))
                {
                    listRecommendShopItems.Add(items[i]);
                }
                else if (IsValidBitShopItems(items[i]))
                {
                    listBitShopItems.Add(items[i]);
                }
                else if (IsValidEliteShopItems(items[i]))
                {
                    listEliteShopItems.Add(items[i]);
                }
                else if (IsValidPotionShopItem(items[i]))
                {
                    listPotionShopItems.Add(items[i]);
                }
                else if (IsValidAugmentedShopItem(items[i]))
                {
                    listAugmentChipShopItems.Add(items[i]);
                }
                else if (IsValidBattleShopItems(items[i]))
                {
                    listBattleShopItemItems.Add(items[i]);
                }
            }
            else
            {
                // Both bounds are exclusive, so an item is left out at exactly its open or close
                // instant.
                if (current > dateOpen && current < dateClose)
                {
                    if (IsValidRecommendShopItems(items[i]))
                    {
                        listRecommendShopItems.Add(items[i]);
                    }
                    else if (IsValidBitShopItems(items[i]))
                    {
                        listBitShopItems.Add(items[i]);
                    }
                    else if (IsValidEliteShopItems(items[i]))
                    {
                        listEliteShopItems.Add(items[i]);
                    }
                    else if (IsValidPotionShopItem(items[i]))
                    {
                        listPotionShopItems.Add(items[i]);
                    }
                    else if (IsValidAugmentedShopItem(items[i]))
                    {
                        listAugmentChipShopItems.Add(items[i]);
                    }
                    else if (IsValidBattleShopItems(items[i]))
                    {
                        listBattleShopItemItems.Add(items[i]);
                    }
                }
            }
        }

        recommendShopItems = listRecommendShopItems.ToArray();
        bitShopItems = listBitShopItems.ToArray();
        eliteShopItems = listEliteShopItems.ToArray();
        potionShopItems = listPotionShopItems.ToArray();
        augChipShopItems = listAugmentChipShopItems.ToArray();
        battleShopItems = listBattleShopItemItems.ToArray();
    }

    /// <summary>
    /// Returns the cached array itself, not a copy; null for a tab not listed here, or before
    /// RefreshShopData has run.
    /// </summary>
    public P_Shop[] GetShopItems(ShopTab tab)
    {
        switch (tab)
        {
            case ShopTab.Recommend:
                return recommendShopItems;
            case ShopTab.Bit:
                return bitShopItems;
            case ShopTab.EliteShop:
                return eliteShopItems;
            case ShopTab.Potion:
                return potionShopItems;
            case ShopTab.AugChip:
                return augChipShopItems;
            case ShopTab.BatlleShop:
                return battleShopItems;
        }
        return null;
    }
    
    /// <summary>
    /// Promo offers from the last RefreshIAPData; null until then, and UpdateAllHiddenPromo and
    /// ClearAllHiddenPromo need it set.
    /// </summary>
    List<B_IAP> promoIAP;
    /// <summary>
    /// Sorts offers by the SKU text before the first underscore: "pr" goes to promoIAP, "item" goes
    /// to neither list, and anything else goes to the crystal shop. A SKU without an underscore is
    /// judged by its whole text. For example, "pr_a" is promo, "item_b" is dropped and "c_d" is
    /// crystal. The hidden-promo list in GameManager is then rebuilt from the new promos.
    /// </summary>
    public void RefreshIAPData(B_IAP[] items)
    {
        int len = items.Length;
        promoIAP = new List<B_IAP>();

        List<B_IAP> tempIAP = new List<B_IAP>();

        for (int i = 0; i < len; i++)
        {
            B_IAP item = items[i];
            
            var test = items[i].SKU.Split('_');
            if (!test[0].Equals("pr") && !test[0].Equals("item"))
            {
                tempIAP.Add(item);
            }
            else
            {
                if (!test[0].Equals("item"))
                {
                    promoIAP.Add(item);
                }
            }
        }

        crystalShopItems = tempIAP.ToArray();

        UpdateAllHiddenPromo();
    }

    /// <summary>
    /// An empty string makes UpdateHiddenSKU treat each promo as not hidden the next time
    /// UpdateAllHiddenPromo runs; this method does not rebuild GameManager's list itself.
    /// </summary>
    public void ClearAllHiddenPromo()
    {
        for (int i = 0; i < promoIAP.Count; i++)
        {
            PlayerPrefs.SetString(promoIAP[i].SKU, string.Empty);
        }
    }

    /// <summary>
    /// Replaces GameManager.Instance.hiddenPromoIAP with a new list, then adds each promo SKU whose
    /// stored time is recent enough.
    /// </summary>
    public void UpdateAllHiddenPromo()
    {
        GameManager.Instance.hiddenPromoIAP = new List<string>();
        for (int i = 0; i < promoIAP.Count; i++)
        {
            UpdateHiddenSKU(promoIAP[i].SKU);
        }
    }

    /// <summary>
    /// The PlayerPrefs value under the SKU key is a number read with DateTime.FromBinary, and the
    /// SKU stays hidden until seven days after that moment. For example, a value stored at time T
    /// keeps the SKU in the hidden list until T plus 7 days. A missing or empty value means not
    /// hidden; a non-numeric value makes Convert.ToInt64 throw.
    /// </summary>
    private void UpdateHiddenSKU(string sku)
    {
        if (!PlayerPrefs.GetString(sku, string.Empty).Equals(string.Empty))
        {
            Int64 temp = Convert.ToInt64(PlayerPrefs.GetString(sku));
            DateTime dayAfterStorage = DateTime.FromBinary(temp);
            DateTime dayAfterHidden = dayAfterStorage.AddDays(7);

            if (DateTime.Compare(DateTime.Now, dayAfterHidden) < 0)
            {
                GameManager.Instance.hiddenPromoIAP.Add(sku);
            }
        }
    }
    
    public B_IAP[] GetIAPItems()
    {
        return crystalShopItems;
    }

    /// <summary>
    /// Copies the collection into dailyLogins and, on the last element, turns off the loading UI
    /// and builds the reward list. A null collection leaves the previous array and the UI
    /// untouched. An empty one gives an empty array and skips both UI calls.
    /// </summary>
    public void RefreshDailyLogins(P_DailyLogin dailyLogin)
    {
        var arrs = dailyLogin.dailyLogins.Collections;
        if (arrs != null)
        {
            dailyLogins = new N_DailyLogin[arrs.Length];

            for (int i = 0; i < dailyLogins.Length; i++)
            {
                dailyLogins[i] = arrs[i];

                if (i == dailyLogins.Length - 1)
                {
                    UIManager.Instance.ActivateLoadingProcess(false);
                    UIManager.Instance.SetDailyRewardList();
                }
            }
        }
    }

    public N_DailyLogin[] GetDailyLogin()
    {
        return dailyLogins;
    }
    
    /// <summary>
    /// Splits counters into achievement (CounterType 1) and mission (CounterType 2) arrays and
    /// drops other types; counters must not be null. GetAchievementCounter, GetMissionCounter and
    /// CompleteCounter need this to have run.
    /// </summary>
    public void GetCounter(N_Counter[] counters)
    {
        List<N_Counter> tempAch = new List<N_Counter>();
        List<N_Counter> tempMis = new List<N_Counter>();

        for (int i = 0; i < counters.Length; i++)
        {
            if (counters[i].CounterType == 1)
            {
                tempAch.Add(counters[i]);
            }
            else if (counters[i].CounterType == 2)
            {
                tempMis.Add(counters[i]);
            }
        }

        counterAchievement = tempAch.ToArray();
        counterMission = tempMis.ToArray();
    }

    public void RefreshNewss(P_News[] newss)
    {
        this.newss = newss;
    }

    public void RefreshAchievements(B_Achievement[] achievementsGet)
    {
        achievements = achievementsGet;
    }

    public void RefreshMission(B_Mission[] missionsGet)
    {
        missions = missionsGet;
    }

    /// <summary>
    /// Keeps only the IDs; a null input leaves the previous claims in place.
    /// </summary>
    public void GetCounterClaim(N_CounterClaim[] counter)
    {
        if (counter != null)
        {
            counterClaim = new string[counter.Length];
            for (int i = 0; i < counter.Length; i++)
            {
                counterClaim[i] = counter[i].ID;
            }
        }
    }

    /// <summary>
    /// Appends one claimed ID. counterClaim must already be set by GetCounterClaim, and a repeated
    /// ID is stored again.
    /// </summary>
    public void AddCounterClaim(string counter)
    {
        List<string> temp = new List<string>(counterClaim);

        temp.Add(counter);
        counterClaim = temp.ToArray();
    }

    /// <summary>
    /// Drops every achievement whose ID appears among the claimed IDs. For example, achievements
    /// [A, B, C] with claims [B] become [A, C]. Both arrays must be set before calling.
    /// </summary>
    public void RefreshAchievementLis()
    {
        List<B_Achievement> updatedAchievementList = new List<B_Achievement>(achievements);

        for (int i = 0; i < achievements.Length; i++)
        {
            for (int j = 0; j < counterClaim.Length; j++)
            {
                if (counterClaim[j] == achievements[i].ID)
                {
                    updatedAchievementList.Remove(achievements[i]);
                }
            }
        }
        achievements = updatedAchievementList.ToArray();
    }

    /// <summary>
    /// Returns the counter of the first entry with this type, or 0 when none matches.
    /// </summary>
    public int GetAchievementCounter(int typeId)
    {
        for (int i = 0; i < counterAchievement.Length; i++)
        {
            if (typeId == counterAchievement[i].Type)
            {
                return counterAchievement[i].Counter;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the name of the first achievement, in array order, with this type and a Quantity at
    /// most counter, or null. For example, with entries of Quantity 10 then 50 for one type and
    /// counter 60, the Quantity-10 name is returned because it comes first.
    /// </summary>
    public string GetAchievementName(int type, int counter)
    {
        if (achievements != null)
        {
            for (int i = 0; i < achievements.Length; i++)
            {
                if (achievements[i] != null && achievements[i].Type == type && achievements[i].Quantity <= counter)
                {
                    return achievements[i].Name;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same first-match rule as GetAchievementName, using TargetQuantity.
    /// </summary>
    public string GetDailyMissionName(int type, int counter)
    {
        if (missions != null)
        {
            for (int i = 0; i < missions.Length; i++)
            {
                if (missions[i] != null && missions[i].Type == type && missions[i].TargetQuantity <= counter)
                {
                    return missions[i].Name;
                }
            }
        }
        return null;
    }

    public int GetMissionCounter(int typeId)
    {
        for (int i = 0; i < counterMission.Length; i++)
        {
            if (typeId == counterMission[i].Type)
            {
                return counterMission[i].Counter;
            }
        }
        return 0;
    }

    /// <summary>
    /// Overwrites the counter of every entry with the same Type in the matching category. An
    /// unmatched Type is not added, and a null category array is skipped.
    /// </summary>
    public void UpdateCounter(N_Counter counter)
    {
        if (counter.CounterType == 1)
        {
            if (counterAchievement != null)
            {
                for (int i = 0; i < counterAchievement.Length; i++)
                {
                    if (counterAchievement[i].Type == counter.Type)
                    {
                        counterAchievement[i].Counter = counter.Counter;
                    }
                }
            }
        }
        else if (counter.CounterType == 2)
        {
            if (counterMission != null)
            {
                for (int i = 0; i < counterMission.Length; i++)
                {
                    if (counterMission[i].Type == counter.Type)
                    {
                        counterMission[i].Counter = counter.Counter;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Achievement counters are set to the incoming value, while mission counters have it added.
    /// For example, a mission counter of 3 with an incoming Counter of 2 becomes 5, whereas an
    /// achievement counter would become 2.
    /// </summary>
    public void CompleteCounter(N_Counter counter)
    {
        if (counter.CounterType == 1)
        {
            for (int i = 0; i < counterAchievement.Length; i++)
            {
                if (counterAchievement[i].Type == counter.Type)
                {
                    counterAchievement[i].Counter = counter.Counter;
                }
            }
        }
        else if (counter.CounterType == 2)
        {
            for (int i = 0; i < counterMission.Length; i++)
            {
                if (counterMission[i].Type == counter.Type)
                {
                    counterMission[i].Counter += counter.Counter;
                }
            }
        }
    }

    public P_Gyro[] GetAllGyro()
    {
        P_Gyro[] gyros = X_Client.Instance.DatabaseManager.pGyros;

        return gyros;
    }

    /// <summary>
    /// Rank ID 1; the Mega and Giga variants below use 2 and 3.
    /// </summary>
    public P_Gyro[] GetAllKiloGyro()
    {
        P_Gyro[] gyros = X_Client.Instance.DatabaseManager.pGyros;

        return Array.FindAll(gyros, delegate (P_Gyro g) 
        {
            return g.rank.ID == 1;
        });
    }

    public P_Gyro[] GetAllMegaGyro()
    {
        P_Gyro[] gyros = X_Client.Instance.DatabaseManager.pGyros;

        return Array.FindAll(gyros, delegate (P_Gyro g)
        {
            return g.rank.ID == 2;
        });
    }

    public P_Gyro[] GetAllGigaGyro()
    {
        P_Gyro[] gyros = X_Client.Instance.DatabaseManager.pGyros;

        return Array.FindAll(gyros, delegate (P_Gyro g)
        {
            return g.rank.ID == 3;
        });
    }

    /// <summary>
    /// Raises each MaxGyro field to the largest value found across all gyros. Fields start at 0 and
    /// are only ever raised, so a stat where every gyro is below 0 stays 0. Calling this again
    /// after the table changes cannot lower a maximum.
    /// </summary>
    public static void InitMaxGyroStat()
    {
        P_Gyro[] gyros = X_Client.Instance.DatabaseManager.pGyros;
        int itlen = gyros.Length;
        for (int i = 0; i < itlen; i++)
        {
            maxGyro.armor = Math.Max(maxGyro.armor, gyros[i].armor);
            maxGyro.attack = Math.Max(maxGyro.attack, gyros[i].attack);
            maxGyro.chargeRate = Math.Max(maxGyro.chargeRate, gyros[i].chargeRate);
            maxGyro.movementSpeed = Math.Max(maxGyro.movementSpeed, gyros[i].movementSpeed);
            maxGyro.weight = Math.Max(maxGyro.weight, gyros[i].weight);
            maxGyro.hp = Math.Max(maxGyro.hp, gyros[i].hp);
        }
    }

    /// <summary>
    /// Keeps stages whose type and rank IDs equal the enum values cast to int, so the enums'
    /// numeric values must line up with the table IDs.
    /// </summary>
    public static P_Stage[] GetStages(StageType type, GyroRank rank)
    {
        P_Stage[] stages = X_Client.Instance.DatabaseManager.pStages;

        P_Stage[] stageFiltered = Array.FindAll(stages, delegate (P_Stage s0)
        {
            return s0.type.ID == (int)type && s0.rank.ID == (int)rank;
        });

        return stageFiltered;
    }

    // ---------- Friends ---------- //
    public N_Social[] GetFriendList()
    {
        return friends;
    }

    public N_Social[] GetApllicationList()
    {
        return pendingFriends;
    }

    /// <summary>
    /// Appends without checking for an existing entry, so adding the same friend twice lists it
    /// twice.
    /// </summary>
    public void AddFriend(N_Social newNSocial)
    {
        List<N_Social> tempNSocial = new List<N_Social>(friends);

        tempNSocial.Add(newNSocial);

        friends = tempNSocial.ToArray();
    }

    /// <summary>
    /// List.Remove drops only the first entry equal to nSocial under its Equals; if none is equal,
    /// the contents stay the same.
    /// </summary>
    public void SubstractPendingFriendRequest(N_Social nSocial)
    {
        List<N_Social> tempPendingFriend = new List<N_Social>(pendingFriends);
        tempPendingFriend.Remove(nSocial);
        pendingFriends = tempPendingFriend.ToArray();
    }

    public void SubstractFriendList(N_Social nSocial)
    {
        List<N_Social> tempFriends = new List<N_Social>(friends);
        tempFriends.Remove(nSocial);
        friends = tempFriends.ToArray();
    }

    public N_Social[] GetBlackList()
    {
        return blacklists;
    }

    // ---------- Validate Item Type ---------- //
    public bool IsValidRecommendShopItems(P_Shop item)
    {
        return item.ShopTabID.Equals(1);
    }

    public bool IsValidBattleShopItems(P_Shop item)
    {
        return item.ShopTabID.Equals(8);
    }

    /// <summary>
    /// Besides tab ID 3, the item's target ID must be one of the five IDs accepted by IsPackBit.
    /// </summary>
    public bool IsValidBitShopItems(P_Shop item)
    {
        if (item.ShopTabID.Equals(3))
        {
            return IsPackBit(item.ToID);
        }
        return false;
    }

    public bool IsPackBit(string itemID)
    {
        bool value = false;
        if ((itemID == "IM088") || (itemID == "IM089") || (itemID == "IM090") || (itemID == "IM091") || (itemID == "IM092"))
        {
            value = true;
        }

        return value;
    }

    public bool IsValidEliteShopItems(P_Shop item)
    {
        return item.ShopTabID.Equals(4);
    }

    public bool IsValidPotionShopItem(P_Shop item)
    {
        return item.ShopTabID.Equals(5);
    }

    public bool IsValidAugmentedShopItem(P_Shop item)
    {
        return item.ShopTabID.Equals(6);
    }

    public bool IsValidPart(P_Item item)
    {
        return item.type.ID == 2;
    }

    /// <summary>
    /// Looks the item up by ID and then applies the Bit check, so only the Bit item ID passes.
    /// </summary>
    public bool IsValidCurrencyItem(string id)
    {
        P_Item item = X_Client.Instance.DatabaseManager.GetPItemByID(id);
        return IsValidBit(item);
    }

    public bool IsValidEnergyItem(string id)
    {
        P_Item item = X_Client.Instance.DatabaseManager.GetPItemByID(id);
        return IsValidEnergy(item);
    }

    public bool IsValidBlueprint(P_Item item)
    {
        return item.type.ID == 6;
    }

    public bool IsValidPotion(P_Item item)
    {
        return item.type.ID == 1;
    }

    public bool IsValidBit(P_Item item)
    {
        return item.id.Equals("IM001");
    }

    public static bool IsValidCrystal(string itemId)
    {
        return itemId.Equals("IM087");
    }

    public bool IsValidEnergy(P_Item item)
    {
        return item.type.ID == 4;
    }

    public bool IsValidAugmentationChip(P_Item item)
    {
        return item.type.ID == 9;
    }

    public bool IsValidPackItem(P_Item item)
    {
        return item.type.ID == 10;
    }

    public bool IsValidToolsItem(P_Item item)
    {
        return item.type.ID == 12;
    }

    public bool IsValidRandomBlueprint(P_Item item)
    {
        return item.id == "IM003";
    }

    public bool IsValidGyroData(P_Item item)
    {
        return item.type.ID == 8;
    }

    public bool IsValidBattleToken(P_Item item)
    {
        return item.type.ID == 11;
    }

    // ---------- Get Buff Icon Name ---------- //
    public string GetBuffIcon(int value, string stats, float duration)
    {
        // A duration of 0 or less gives null. A positive value picks the up icons, and zero or
        // negative picks the down icons. A stat not listed in the chosen branch also gives null,
        // so CONFUSE has an icon only when value is at most 0 and INVINCIBLE only when it is
        // positive. For example, GetBuffIcon(-3, "ATK", 2.5f) gives stats_dmg_down.
        string resultIcon = null;
        if (duration > 0)
        {
            if (value > 0)
            {
                switch (stats)
                {
                    case "ATK":
                        resultIcon = "stats_dmg_up";
                        break;
                    case "MSPD":
                        resultIcon = "stats_spd_up";
                        break;
                    case "HP":
                        resultIcon = "stats_HoT";
                        break;
                    case "ARMOR":
                        resultIcon = "stats_def_up";
                        break;
                    case "INVINCIBLE":
                        resultIcon = "stats_invincible";
                        break;
                    case "GHOST":
                        resultIcon = "stats_ghost";
                        break;
                    case "DAMAGE":
                        resultIcon = "stats_HoT";
                        break;
                    case "DISABLE":
                        resultIcon = "stats_silence";
                        break;
                    case "STUN":
                        resultIcon = "stats_stun";
                        break;
                }
            }
            else if (value <= 0)
            {
                switch (stats)
                {
                    case "ATK":
                        resultIcon = "stats_dmg_down";
                        break;
                    case "MSPD":
                        resultIcon = "stats_spd_down";
                        break;
                    case "HP":
                    case "DAMAGE":
                        resultIcon = "stats_DoT";
                        break;
                    case "ARMOR":
                        resultIcon = "stats_def_down";
                        break;
                    case "DISABLE":
                        resultIcon = "stats_silence";
                        break;
                    case "GHOST":
                        resultIcon = "stats_ghost";
                        break;
                    case "STUN":
                        resultIcon = "stats_stun";
                        break;
                    case "CONFUSE":
                        resultIcon = "stats_confuse";
                        break;
                }
            }
        }
        return resultIcon;
    }

    /// <summary>
    /// Scans the evolution table in order: a match on MegaPartID returns the gyro with that entry's
    /// KiloID, and a match on GigaPartID returns the one with its MegaID. The first matching entry
    /// wins; no match returns null.
    /// </summary>
    public P_Gyro GetGyroByItem(string itemId)
    {
        B_GyroEvo[] gyroEvos = X_Client.Instance.DatabaseManager.gyroEvos.Collections;
        for (int j = 0; j < gyroEvos.Length; j++)
        {
            if (itemId == gyroEvos[j].MegaPartID)
            {
                P_Gyro megaGyro = DataViewManager.Instance.GetGyroByID(gyroEvos[j].KiloID);
                return megaGyro;
            }
            else if (itemId == gyroEvos[j].GigaPartID)
            {
                P_Gyro gigaGyro = DataViewManager.Instance.GetGyroByID(gyroEvos[j].MegaID);
                return gigaGyro;
            }
        }
        return null;
    }

    /// <summary>
    /// Writes the tier name and icon for a rating into whichever of label and icon is given.
    /// Ratings below 500 match no band and leave both unchanged. For example, 1700 falls in 1700 to
    /// 2299 and shows Silver, and anything from 4000 up shows Diamond.
    /// </summary>
    public void GetRatingPVPTier(int rating, TextMeshProUGUI label = null, Image icon = null)
    {
        if (rating >= 500 && rating <= 1099)
        {
            if (label != null)
            {
                label.text = "Bronze";
            }
            if (icon != null)
            {
                icon.sprite = ResourceManager.Instance.GetSprite("tier_bronze");
            }
        }
        else if (rating >= 1100 && rating <= 1699)
        {
            if (label != null)
            {
                label.text = "Bronze Elite";
            }
            if (icon != null)
            {
                icon.sprite = ResourceManager.Instance.GetSprite("tier_bronze_elite");
            }
        }
        else if (rating >= 1700 && rating <= 2299)
        {
            if (label != null)
            {
                label.text = "Silver";
            }
            if (icon != null)
            {
                icon.sprite = ResourceManager.Instance.GetSprite("tier_silver");
            }
        }
        else if (rating >= 2300 && rating <= 2899)
        {
            if (label != null)
            {
                label.text = "Silver Elite";
            }
            if (icon != null)
            {
                icon.sprite = ResourceManager.Instance.GetSprite("tier_silver_elite");
            }
        }
        else if (rating >= 2900 && rating <= 3499)
        {
            if (label != null)
            {
                label.text = "Gold";
            }
            if (icon != null)
            {
                icon.sprite = ResourceManager.Instance.GetSprite("tier_gold");
            }
        }
        else if (rating >= 3500 && rating <= 3999)
        {
            if (label != null)
            {
                label.text = "Gold Elite";
            }
            if (icon != null)
            {
                icon.sprite = ResourceManager.Instance.GetSprite("tier_gold_elite");
            }
        }
        else if (rating >= 4000)
        {
            if (label != null)
            {
                label.text = "Diamond";
            }
            if (icon != null)
            {
                icon.sprite = ResourceManager.Instance.GetSprite("tier_diamond");
            }
        }
    }
}

/// <summary>
/// Per-stat maxima filled by InitMaxGyroStat; every field starts at 0.
/// </summary>
public class MaxGyro
{
    public int armor;
    public int attack;
    public int chargeRate;
    public int movementSpeed;
    public int weight;
    public int hp;
}
