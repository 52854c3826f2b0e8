/*
 * Keeps the local player's profile, inventory, equipment, tutorial progress and settings in one
 * static UserData, persisted as JSON in PlayerPrefs under a single key. Init must run first: it
 * loads the saved JSON or builds and saves a fresh UserData, and nearly every other member
 * dereferences that object. Mutators that call SaveData write the whole object at once. The
 * SetOwned, Add and Substract item methods, AddCrystal, SetCrystal, UnlockStage, SetRating and
 * SetInitReg only change memory, so their changes persist on the next SaveData from any caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserDataManager
{
    /// <summary>
    /// Eager single instance; the profile itself lives in the static userData, so instance and
    /// static members share the same data.
    /// </summary>
    private static readonly UserDataManager instance = new UserDataManager();
    /// <summary>
    /// PlayerPrefs key under which SaveData writes the JSON and Init reads it.
    /// </summary>
    private const string userDataKey = "u_d";
    /// <summary>
    /// Null until Init runs; Init and LogOut replace it wholesale.
    /// </summary>
    private static UserData userData;

    private UserDataManager()
    {
    }

    public static UserDataManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// This and the other getters reading userData throw if Init has not run.
    /// </summary>
    public string UniqueId
    {
        get { return userData.uniqueId; }
    }

    public string UserToken
    {
        get { return userData.token; }
    }

    public P_User GetPuser()
    {
        if (userData == null)
        {
            return null;
        }

        return userData.pUser;
    }

    /// <summary>
    /// A uniqueId ending in "-GA" counts as logged in even without a token; otherwise both uniqueId
    /// and token must be non-empty.
    /// </summary>
    public bool IsUserEverLoggedIn
    {
        get
        {
            if (!string.IsNullOrEmpty(userData.uniqueId) &&
                userData.uniqueId.EndsWith("-GA"))
            {
                return true;
            }

            return !string.IsNullOrEmpty(userData.uniqueId) && !string.IsNullOrEmpty(userData.token);
        }
    }

    public string LastEmail
    {
        get { return userData.lastEmail; }
    }

    /// <summary>
    /// Sets all three credential fields and saves in one write.
    /// </summary>
    public static void SetUniqueIdTokenEmail(string uniqueId, string token, string email)
    {
        UpdateIdTokenEmail(uniqueId, token, email);
    }

    /// <summary>
    /// Blanks id, token and email but keeps the rest of the profile, unlike LogOut, which replaces
    /// the whole UserData.
    /// </summary>
    public static void ClearCredential()
    {
        UpdateIdTokenEmail(string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Marks each matching gyro unlocked with its new rank, then saves.
    /// </summary>
    public void UpdateGyro(P_Gyro[] updatedGyros)
    {
        userData.UnlockOrEvoGyros(updatedGyros);
        SaveData();
    }

    /// <summary>
    /// Counts unlocked gyros at exactly the given rank, using the same loop as
    /// UserData.GetHaveGyroRank; gyrosState must be non-null.
    /// </summary>
    public int GetHaveGyroRank(GyroRank rank)
    {
        int count = 0;
        for (int i = 0; i < userData.gyrosState.Length; i++)
        {
            if (userData.gyrosState[i].state == UnlockGyroState.Unlocked &&
                userData.gyrosState[i].current_rank == rank)
            {
                count += 1;
            }
        }

        return count;
    }

    /// <summary>
    /// Replaces all seven owned-item arrays at once and saves; a null category stays null, which
    /// the lookup helpers below treat as nothing owned.
    /// </summary>
    public void SetAllOwnedItems(P_Item[] blueprints, P_Item[] gyrData, P_Item[] parts, P_Item[] potions,
        P_Item[] augmentationChip, P_Item[] packItems,  P_Item[] toolsItems)
    {
        userData.blueprints = blueprints;
        userData.gyroData = gyrData;
        userData.parts = parts;
        userData.potions = potions;
        userData.augmentationChip = augmentationChip;
        userData.packItems = packItems;
        userData.toolsItems = toolsItems;
        SaveData();
    }
    
    /// <summary>
    /// This and the following single-category setters replace one array without saving.
    /// </summary>
    public void SetOwnedPart(P_Item[] parts)
    {
        userData.parts = parts;
    }
    
    public void SetOwnedBlueprint(P_Item[] blueprints)
    {
        userData.blueprints = blueprints;
    }
    
    public void SetOwnedPotion(P_Item[] potions)
    {
        userData.potions = potions;
    }

    public void SetOwnedAugmentationChip(P_Item[] augmentationChip)
    {
        userData.augmentationChip = augmentationChip;
    }

    public void SetOwnedGyroDataItems(P_Item[] gyroDataItems)
    {
        userData.gyroData = gyroDataItems;
    }

    public void SetOwnedPackItems(P_Item[] packItems)
    {
        userData.packItems = packItems;
    }

    public void SetOwnedToolsItems(P_Item[] toolsItems)
    {
        userData.toolsItems = toolsItems;
    }


    /// <summary>
    /// Does nothing for a null array. It counts the non-null entries, then copies obj from items[0]
    /// through items[count-1] into a new array of that length and saves.
    /// </summary>
    public static void SetEquippedPotion(P_ItemEquipped[] items)
    {
        int count = 0;
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] != null)
                {
                    count += 1;
                }
            }

            N_Item[] itemA = new N_Item[count];
            for (int i = 0; i < count; i++)
            {
                if (items[i] != null)
                {
                    itemA[i] = items[i].obj;
                }
            }
            
            userData.equippedPotion = itemA;

            SaveData();
        }
    }

    /// <summary>
    /// Always rebuilds exactly two equipped slots from items[0] and items[1], so items needs at
    /// least two entries. A slot whose newItem is not an owned potion keeps an empty ItemID and
    /// quantity 0. Otherwise it takes the owned potion's current quantity: newItem "p1" owned with
    /// quantity 4 gives ItemID "p1" and Quantity 4.
    /// </summary>
    public static void SetEquippedPotionPChangeItemEquipped(P_ChangeItemEquipped[] items)
    {
        userData.equippedPotion = new N_Item[2];
        N_Item firstItem = new N_Item();
        N_Item secondItem = new N_Item();
        
        firstItem.ItemID = string.Empty;
        firstItem.Quantity = 0;
            
        secondItem.ItemID = string.Empty;
        secondItem.Quantity = 0;
        

        if (GetPotionById(items[0].newItem) != null)
        {
            firstItem.ItemID = items[0].newItem;
            firstItem.Quantity = GetPotionById(items[0].newItem).quantity;
            
        }
        
        if (GetPotionById(items[1].newItem) != null)
        {
            secondItem.ItemID = items[1].newItem;
            secondItem.Quantity = GetPotionById(items[1].newItem).quantity;
        }

        userData.equippedPotion[0] = firstItem;
        userData.equippedPotion[1] = secondItem;
        
        SaveData();
    }


    public static void SetEquippedAugmented(P_ItemEquipped[] items)
    {
        // Keeps, in order, only entries whose obj is non-null; items and each of its elements must
        // be non-null.
        P_ItemEquipped[] res = Array.FindAll(items, item => item.obj != null);
        int count = res.Length;
        N_Item[] itemA = new N_Item[count];
        for (int i = 0; i < count; i++)
        {
            itemA[i] = res[i].obj;
        }

        userData.equippedAugmented = itemA;
        SaveData();
    }

    /// <summary>
    /// Stores the equipped gyro and saves at once.
    /// </summary>
    public static void SetEquippedGyro(P_Gyro gyro)
    {
        userData.equippedGyro = gyro;
        SaveData();
    }


    /// <summary>
    /// This and the similar getters return the stored reference, not a copy, so editing elements
    /// changes the profile; the null check returns the same value a plain read would.
    /// </summary>
    public static P_Gyro GyroEquipped
    {
        get
        {
            if (userData.equippedGyro == null)
            {
                return null;
            }

            return userData.equippedGyro;
        }
    }

    public static N_Item[] PotionEquipped
    {
        get
        {
            if (userData.equippedPotion == null)
            {
                return null;
            }

            return userData.equippedPotion;
        }
    }

    public static N_Item[] AugmentedEquipped
    {
        get
        {
            if (userData.equippedAugmented == null)
            {
                return null;
            }

            return userData.equippedAugmented;
        }
    }

    /// <summary>
    /// Adds to every entry with the same id and does not save. An item not already owned is not
    /// inserted, so the call then changes nothing.
    /// </summary>
    public void AddPartQuantity(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            for (int i = 0; i < userData.parts.Length; i++)
            {
                if (itm.id == userData.parts[i].id)
                {
                    userData.parts[i].quantity += quantity;
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as AddPartQuantity, for the gyro data array.
    /// </summary>
    public void AddGyroDataQuantity(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            for (int i = 0; i < userData.gyroData.Length; i++)
            {
                if (itm.id == userData.gyroData[i].id)
                {
                    userData.gyroData[i].quantity += quantity;
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as AddPartQuantity, for blueprints.
    /// </summary>
    public void AddBlueprintQuantity(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            for (int i = 0; i < userData.blueprints.Length; i++)
            {
                if (itm.id == userData.blueprints[i].id)
                {
                    userData.blueprints[i].quantity += quantity;
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as AddPartQuantity, for potions.
    /// </summary>
    public void AddPotionQuantity(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            for (int i = 0; i < userData.potions.Length; i++)
            {
                if (itm.id == userData.potions[i].id)
                {
                    userData.potions[i].quantity += quantity;
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as AddPartQuantity, for augmentation chips.
    /// </summary>
    public void AddAugmentationChipQuantity(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            for (int i = 0; i < userData.augmentationChip.Length; i++)
            {
                if (itm.id == userData.augmentationChip[i].id)
                {
                    userData.augmentationChip[i].quantity += quantity;
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as AddPartQuantity, for tools items.
    /// </summary>
    public void AddToolsItemsQuantity(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            for (int i = 0; i < userData.toolsItems.Length; i++)
            {
                if (itm.id == userData.toolsItems[i].id)
                {
                    userData.toolsItems[i].quantity += quantity;
                }
            }
        }
    }


    /// <summary>
    /// Same pattern as AddPartQuantity, for pack items.
    /// </summary>
    public void AddPackItemQuantity(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            for (int i = 0; i < userData.packItems.Length; i++)
            {
                if (itm.id == userData.packItems[i].id)
                {
                    userData.packItems[i].quantity += quantity;
                }
            }
        }
    }

    /// <summary>
    /// Removes every potion entry whose id matches itm, whatever its quantity, by rebuilding the
    /// array without those entries; potions must be non-null and nothing is saved.
    /// </summary>
    public void SubstractPotionQuantity(P_Item itm)
    {
        if (itm != null)
        {
            List<P_Item> _items = new List<P_Item>();

            for (int i = 0; i < userData.potions.Length; i++)
            {
                if (userData.potions[i].id != itm.id)
                {
                    _items.Add(userData.potions[i]);
                }
            }

            userData.potions = _items.ToArray();
        }
    }

    /// <summary>
    /// Private, so only this class calls it; here the caller is SubstractGyroDataAmount.
    /// </summary>
    private void SubstractGyroDataQuantity(P_Item itm)
    {
        if (itm != null)
        {
            List<P_Item> _items = new List<P_Item>();

            for (int i = 0; i < userData.gyroData.Length; i++)
            {
                if (userData.gyroData[i].id != itm.id)
                {
                    _items.Add(userData.gyroData[i]);
                }
            }

            userData.gyroData = _items.ToArray();
        }
    }

    /// <summary>
    /// Same whole-entry removal as SubstractPotionQuantity, for blueprints.
    /// </summary>
    public void SubstractBlueprintQuantity(P_Item itm)
    {
        if (itm != null)
        {
            List<P_Item> _items = new List<P_Item>();

            for (int i = 0; i < userData.blueprints.Length; i++)
            {
                if (userData.blueprints[i].id != itm.id)
                {
                    _items.Add(userData.blueprints[i]);
                }
            }


            userData.blueprints = _items.ToArray();
        }
    }

    /// <summary>
    /// Same whole-entry removal as SubstractPotionQuantity, for parts.
    /// </summary>
    public void SubstractPartQuantity(P_Item itm)
    {
        if (itm != null)
        {
            List<P_Item> _items = new List<P_Item>();

            for (int i = 0; i < userData.parts.Length; i++)
            {
                if (userData.parts[i].id != itm.id)
                {
                    _items.Add(userData.parts[i]);
                }
            }

            userData.parts = _items.ToArray();
        }
    }

    /// <summary>
    /// Same whole-entry removal as SubstractPotionQuantity, for augmentation chips.
    /// </summary>
    public void SubstractAugmentedChip(P_Item itm)
    {
        if (itm != null)
        {
            List<P_Item> _items = new List<P_Item>();

            for (int i = 0; i < userData.augmentationChip.Length; i++)
            {
                if (userData.augmentationChip[i].id != itm.id)
                {
                    _items.Add(userData.augmentationChip[i]);
                }
            }

            userData.augmentationChip = _items.ToArray();
        }
    }

    /// <summary>
    /// Same whole-entry removal as SubstractPotionQuantity, for tools items.
    /// </summary>
    public void SubstractToolsItems(P_Item itm)
    {
        if (itm != null)
        {
            List<P_Item> _items = new List<P_Item>();

            for (int i = 0; i < userData.toolsItems.Length; i++)
            {
                if (userData.toolsItems[i].id != itm.id)
                {
                    _items.Add(userData.toolsItems[i]);
                }
            }

            userData.toolsItems = _items.ToArray();
        }
    }

    /// <summary>
    /// Same whole-entry removal as SubstractPotionQuantity, for pack items.
    /// </summary>
    public void SubstractPackItem(P_Item itm)
    {
        if (itm != null)
        {
            List<P_Item> _items = new List<P_Item>();

            for (int i = 0; i < userData.packItems.Length; i++)
            {
                if (userData.packItems[i].id != itm.id)
                {
                    _items.Add(userData.packItems[i]);
                }
            }

            userData.packItems = _items.ToArray();
        }
    }

    /// <summary>
    /// The removal decision uses the quantity carried on itm, not the stored entry. With
    /// itm.quantity 3, an amount of 3 gives 0 and removes the potion, while an amount of 1
    /// subtracts 1 from each stored entry with that id.
    /// </summary>
    public void SubstractPotionItemAmount(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            if (itm.quantity - quantity <= 0)
            {
                SubstractPotionQuantity(itm);
            }
            else
            {
                for (int i = 0; i < userData.potions.Length; i++)
                {
                    if (userData.potions[i].id == itm.id)
                    {
                        userData.potions[i].quantity -= quantity;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as SubstractPotionItemAmount, except an amount below 1 that does not empty the
    /// item changes nothing. For example, itm.quantity 5 with amount 0 leaves the data as it is.
    /// </summary>
    public void SubstractGyroDataAmount(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            if (itm.quantity - quantity <= 0)
            {
                SubstractGyroDataQuantity(itm);
            }
            else if (quantity >= 1)
            {
                for (int i = 0; i < userData.gyroData.Length; i++)
                {
                    if (userData.gyroData[i].id == itm.id)
                    {
                        userData.gyroData[i].quantity -= quantity;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Same rule as SubstractPotionItemAmount, applied to parts.
    /// </summary>
    public void SubstractPartItemAmount(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            if (itm.quantity - quantity <= 0)
            {
                SubstractPartQuantity(itm);
            }
            else
            {
                for (int i = 0; i < userData.parts.Length; i++)
                {
                    if (userData.parts[i].id == itm.id)
                    {
                        userData.parts[i].quantity -= quantity;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as SubstractPotionItemAmount, applied to augmentation chips.
    /// </summary>
    public void SubstractAugmentedChipItemAmount(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            if (itm.quantity - quantity <= 0)
            {
                SubstractAugmentedChip(itm);
            }
            else
            {
                for (int i = 0; i < userData.augmentationChip.Length; i++)
                {
                    if (userData.augmentationChip[i].id == itm.id)
                    {
                        userData.augmentationChip[i].quantity -= quantity;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as SubstractPotionItemAmount, applied to tools items.
    /// </summary>
    public void SubstractToolsItemAmount(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            if (itm.quantity - quantity <= 0)
            {
                SubstractToolsItems(itm);
            }
            else
            {
                for (int i = 0; i < userData.toolsItems.Length; i++)
                {
                    if (userData.toolsItems[i].id == itm.id)
                    {
                        userData.toolsItems[i].quantity -= quantity;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as SubstractPotionItemAmount, applied to blueprints.
    /// </summary>
    public void SubstractBlueprintItemAmount(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            if (itm.quantity - quantity <= 0)
            {
                SubstractBlueprintQuantity(itm);
            }
            else
            {
                for (int i = 0; i < userData.blueprints.Length; i++)
                {
                    if (userData.blueprints[i].id == itm.id)
                    {
                        userData.blueprints[i].quantity -= quantity;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as SubstractPotionItemAmount, applied to pack items.
    /// </summary>
    public void SubstractPackItemAmount(P_Item itm, int quantity)
    {
        if (itm != null)
        {
            if (itm.quantity - quantity <= 0)
            {
                SubstractPackItem(itm);
            }
            else
            {
                for (int i = 0; i < userData.packItems.Length; i++)
                {
                    if (userData.packItems[i].id == itm.id)
                    {
                        userData.packItems[i].quantity -= quantity;
                    }
                }
            }
        }
    }
    

    public static P_Item[] Potions
    {
        get
        {
            if (userData.potions == null)
            {
                return null;
            }

            return userData.potions;
        }
    }

    /// <summary>
    /// Linear search that returns the first owned potion with exactly this id, skipping null slots;
    /// a null or empty id or a null array gives null.
    /// </summary>
    public static P_Item GetPotionById(string id)
    {
        if (id != null && id != string.Empty && userData.potions != null)
        {
            for (int i = 0; i < userData.potions.Length; i++)
            {
                if (userData.potions[i] != null)
                {
                    if (userData.potions[i].id == id)
                    {
                        return userData.potions[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as GetPotionById, over parts.
    /// </summary>
    public static P_Item GetPartById(string id)
    {
        if (id != null && id != string.Empty && userData.parts != null)
        {
            for (int i = 0; i < userData.parts.Length; i++)
            {
                if (userData.parts[i] != null)
                {
                    if (userData.parts[i].id == id)
                    {
                        return userData.parts[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as GetPotionById, over tools items.
    /// </summary>
    public static P_Item GetToolsItemsById(string id)
    {
        if (id != null && id != string.Empty && userData.toolsItems != null)
        {
            for (int i = 0; i < userData.toolsItems.Length; i++)
            {
                if (userData.toolsItems[i] != null)
                {
                    if (userData.toolsItems[i].id == id)
                    {
                        return userData.toolsItems[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as GetPotionById, over gyro data.
    /// </summary>
    public static P_Item GetGyroDataById(string id)
    {
        if (id != null && id != string.Empty && userData.gyroData != null)
        {
            for (int i = 0; i < userData.gyroData.Length; i++)
            {
                if (userData.gyroData[i] != null)
                {
                    if (userData.gyroData[i].id == id)
                    {
                        return userData.gyroData[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as GetPotionById, over blueprints.
    /// </summary>
    public static P_Item GetBlueprintById(string id)
    {
        if (id != null && id != string.Empty && userData.blueprints != null)
        {
            for (int i = 0; i < userData.blueprints.Length; i++)
            {
                if (userData.blueprints[i] != null)
                {
                    if (userData.blueprints[i].id == id)
                    {
                        return userData.blueprints[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as GetPotionById, over pack items.
    /// </summary>
    public static P_Item GetPackById(string id)
    {
        if (id != null && id != string.Empty && userData.packItems != null)
        {
            for (int i = 0; i < userData.packItems.Length; i++)
            {
                if (userData.packItems[i] != null)
                {
                    if (userData.packItems[i].id == id)
                    {
                        return userData.packItems[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as GetPotionById, over augmentation chips.
    /// </summary>
    public static P_Item GetAugmentationById(string id)
    {
        if (id != null && id != string.Empty && userData.augmentationChip != null)
        {
            for (int i = 0; i < userData.augmentationChip.Length; i++)
            {
                if (userData.augmentationChip[i] != null)
                {
                    if (userData.augmentationChip[i].id == id)
                    {
                        return userData.augmentationChip[i];
                    }
                }
            }
        }

        return null;
    }

    public static P_Item[] Parts
    {
        get
        {
            if (userData.parts == null)
            {
                return null;
            }

            return userData.parts;
        }
    }
    
    public static P_Item[] ToolsItems
    {
        get
        {
            if (userData.toolsItems == null)
            {
                return null;
            }

            return userData.toolsItems;
        }
    }

    /// <summary>
    /// Builds a new array of gyro data items followed by parts; unlike the other getters, both
    /// arrays must be non-null.
    /// </summary>
    public static P_Item[] GyrosItem
    {
        get
        {
            List<P_Item> _items = new List<P_Item>();

            for (int i = 0; i < userData.gyroData.Length; i++)
            {
                _items.Add(userData.gyroData[i]);
            }

            for (int i = 0; i < userData.parts.Length; i++)
            {
                _items.Add(userData.parts[i]);
            }

            return _items.ToArray();
        }
    }

    public static P_Item[] Blueprints
    {
        get
        {
            if (userData.blueprints == null)
            {
                return null;
            }

            return userData.blueprints;
        }
    }

    public static P_Item[] AugmentationChip
    {
        get
        {
            if (userData.augmentationChip == null)
            {
                return null;
            }

            return userData.augmentationChip;
        }
    }

    public static P_Item[] GyroData
    {
        get
        {
            if (userData.gyroData == null)
            {
                return null;
            }

            return userData.gyroData;
        }
    }

    public static P_Item[] PackItem
    {
        get
        {
            if (userData.packItems == null)
            {
                return null;
            }

            return userData.packItems;
        }
    }
    
    /// <summary>
    /// Replaces the server user object, copies its tutorial step into the local field, then saves.
    /// </summary>
    public static void UpdateUser(P_User _pUser)
    {
        userData.pUser = _pUser;

        userData.tutorialStep = _pUser.TutorialStep;
        SaveData();
    }

    /// <summary>
    /// Reports the step to analytics before storing and saving it.
    /// </summary>
    public static void SetTutorialStep(int step)
    {
        PlayerIntVal o = new PlayerIntVal();
		o.val = step;
        if (o != null)
        {
            Analytic.Instance.SendPlayerValInt(AnalyticType.tutorial_step, o);
        }
        userData.tutorialStep = step;
        SaveData();
    }

    /// <summary>
    /// Requires pUser to be set, as UpdateUser does.
    /// </summary>
    public void UpdateNickname(string nickname)
    {
        userData.pUser.Nickname = nickname;
        SaveData();
    }

    public static GyroState[] GyrosState
    {
        get
        {
            if (userData.gyrosState == null)
            {
                return null;
            }

            return userData.gyrosState;
        }
    }

    /// <summary>
    /// This and the other pUser-based getters and setters require pUser to be non-null.
    /// </summary>
    public static int UserId
    {
        get { return userData.pUser.ID; }
    }

    /// <summary>
    /// Caps energy at 100 after adding, so 95 plus 10 becomes 100; a negative argument has no lower
    /// bound.
    /// </summary>
    public static void AddEnergy(int energy)
    {
        userData.pUser.Energy += energy;
        if (userData.pUser.Energy > 100)
        {
            userData.pUser.Energy = 100;
        }
        SaveData();
    }

    public static int Energy
    {
        get { return userData.pUser.Energy; }
    }

    public static int Crystal
    {
        get { return userData.pUser.Crystal; }
    }

    /// <summary>
    /// Saved at once; the tutorial avatar button calls this.
    /// </summary>
    public void SetAvatarId(int id)
    {
        userData.avatarId = id;
        SaveData();
    }

    public static int AvatarId
    {
        get { return userData.avatarId; }
    }

    /// <summary>
    /// Reads the same tutorialStep field that SetTutorialStep and UpdateUser write.
    /// </summary>
    public static int TutorialPhase
    {
        get { return userData.tutorialStep; }
    }

    public static void AddBit(int bit)
    {
        userData.pUser.Bit += bit;
        SaveData();
    }

    /// <summary>
    /// Battle tokens live on UserData rather than pUser, so UpdateUser replacing pUser leaves them
    /// untouched.
    /// </summary>
    public static void SetBattleToken(int battleToken)
    {
        userData.battleToken = battleToken;
        SaveData();
    }

    public static void AddBattleToken(int battleToken)
    {
        userData.battleToken += battleToken;
        SaveData();
    }

    public static void SubstractBattleToken(int battleToken)
    {
        userData.battleToken -= battleToken;
        SaveData();
    }

    public int GetBattleToken()
    {
        return userData.battleToken;
    }

    /// <summary>
    /// Changes the crystal count in memory only; SubstractCrystal, by contrast, saves.
    /// </summary>
    public static void AddCrystal(int crystal)
    {
        userData.pUser.Crystal += crystal;
    }

    /// <summary>
    /// Clamps negatives to zero, so -5 stores 0; SubstractBit below does no clamping.
    /// </summary>
    public static void SetBit(int bit)
    {
        int returnVal = bit;
        if (bit <= 0)
        {
            returnVal = 0;
        }

        userData.pUser.Bit = returnVal;
        SaveData();
    }

    public static void SetCrystal(int crystal)
    {
        userData.pUser.Crystal = crystal;
    }

    public static void SubstractBit(int bit)
    {
        userData.pUser.Bit -= bit;
        SaveData();
    }

    public static void SubstractCrystal(int crystal)
    {
        userData.pUser.Crystal -= crystal;
        SaveData();
    }

    /// <summary>
    /// Subtracts cost from energy with no lower bound, then saves.
    /// </summary>
    public static void SetEnergy(int cost)
    {
        userData.pUser.Energy -= cost;
        SaveData();
    }


    public static int Bit
    {
        get { return userData.pUser.Bit; }
    }

    public static string Nickname
    {
        get { return userData.pUser.Nickname; }
    }

    /// <summary>
    /// Sizes both the stored stage array and the selection screen's list to the full collection,
    /// but fills only stages with at least one win, leaving other slots null. It then asks the
    /// selection screen to refresh. For example, three stages with wins 2, 0 and 1 fill indexes 0
    /// and 2 and leave index 1 null. A null Collections changes nothing.
    /// </summary>
    public static void SyncUnlockedStages(N_TrStages stages)
    {
        if (stages.Collections != null)
        {
            userData.unlockedStages = new N_TrStage[stages.Collections.Length];

            UIManager.Instance.GetPveStageSelection().unlockedStage = new string[stages.Collections.Length];

            for (int i = 0; i < stages.Collections.Length; i++)
            {
                if (stages.Collections[i].Win >= 1)
                {
                    userData.unlockedStages[i] = stages.Collections[i];
                    UIManager.Instance.GetPveStageSelection().unlockedStage[i] = stages.Collections[i].StageID;
                }
            }

            UIManager.Instance.GetPveStageSelection().SyncUnlockedStages();
        }
    }

    /// <summary>
    /// Appends stageId as a won stage to both lists, with no duplicate check and no save; both
    /// existing arrays must be non-null.
    /// </summary>
    public void UnlockStage(string stageId)
    {
        var u1 = new List<string>(UIManager.Instance.GetPveStageSelection().unlockedStage);

        var u2 = new List<N_TrStage>(userData.unlockedStages);

        u1.Add(stageId);

        N_TrStage appedStage = new N_TrStage();
        appedStage.StageID = stageId;
        appedStage.Win = 1;

        u2.Add(appedStage);

        userData.unlockedStages = u2.ToArray();

        UIManager.Instance.GetPveStageSelection().unlockedStage = u1.ToArray();
    }

    public static N_TrStage[] UnlockedStages
    {
        get { return userData.unlockedStages; }
    }

    /// <summary>
    /// Returns the first non-null stored stage with an equal StageID, or null.
    /// </summary>
    public static N_TrStage GetTrSTage(string stageId)
    {
        if (userData.unlockedStages != null)
        {
            for (int i = 0; i < userData.unlockedStages.Length; i++)
            {
                if (userData.unlockedStages[i] != null &&
                    stageId == userData.unlockedStages[i].StageID)
                {
                    return userData.unlockedStages[i];
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Shared by SetUniqueIdTokenEmail and ClearCredential, so both write all three fields together
    /// and save.
    /// </summary>
    private static void UpdateIdTokenEmail(string uniqueId, string token, string email)
    {
        userData.uniqueId = uniqueId;
        userData.token = token;
        userData.lastEmail = email;

        SaveData();
    }

    /// <summary>
    /// Must run before any other member. An absent or empty saved string creates a default
    /// UserData, which needs DataViewManager's gyro list, and saves it at once.
    /// </summary>
    public void Init()
    {
        string userDataJson = PlayerPrefs.GetString(userDataKey, string.Empty);
        if (string.IsNullOrEmpty(userDataJson))
        {
            userData = new UserData();
            SaveData();
        }
        else
        {
            userData = JsonUtility.FromJson<UserData>(userDataJson);
        }
    }

    /// <summary>
    /// Replaces the whole profile with a fresh default and saves, which also resets settings,
    /// inventory and tutorial progress.
    /// </summary>
    public static void LogOut()
    {
        userData = new UserData();
        SaveData();
    }

    /// <summary>
    /// Serializes the entire profile on every call, then asks PlayerPrefs to write to disk.
    /// </summary>
    public static void SaveData()
    {
        PlayerPrefs.SetString(userDataKey, JsonUtility.ToJson(userData));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stored inverted, so a fresh UserData, whose flags start false, has sound on.
    /// </summary>
    public bool SFXEnabled
    {
        get { return !userData.is_sfx_off; }
        set
        {
            userData.is_sfx_off = !value;
            SaveData();
        }
    }

    /// <summary>
    /// Rebuilds and caches the combined array on every call; see UserData.GetInventory for its
    /// contents.
    /// </summary>
    public P_Item[] GetPlayerInventory()
    {
        return userData.GetInventory();
    }

    public bool BGMEnabled
    {
        get { return !userData.is_bgm_off; }
        set
        {
            userData.is_bgm_off = !value;
            SaveData();
        }
    }

    /// <summary>
    /// Kept in memory until the next SaveData.
    /// </summary>
    public void SetRating(int rating)
    {
        userData.rating = rating;
    }

    public int GetRating()
    {
        return userData.rating;
    }
    
    /// <summary>
    /// Sets regInit to 1 and regDef to serv without saving, so GetInitReg returns 1 afterwards.
    /// </summary>
    public void SetInitReg(string serv)
    {
        userData.regInit = 1;
        userData.regDef = serv;
    }
    
    public int GetInitReg()
    {
        return userData.regInit;
    }
    
    public string GetDefReg()
    {
        return userData.regDef;
    }
}

/// <summary>
/// Serializable so JsonUtility writes every public field here into the single PlayerPrefs JSON
/// string.
/// </summary>
[Serializable]
public class UserData
{
    public bool is_bgm_off = false;
    public bool is_sfx_off = false;
    public string uniqueId;
    public string token;
    public string lastEmail;
    public P_User pUser;
    public int rating;

    public GyroState[] gyrosState;
    public int tutorialStep;
    public int avatarId;
    public P_Item[] inventory;
    public P_Item[] potions;
    public P_Item[] parts;
    public P_Item[] blueprints;
    public P_Item[] augmentationChip;
    public P_Item[] gyroData;
    public P_Item[] packItems;
    public P_Item[] toolsItems;
    public int battleToken;
    /// <summary>
    /// Two slots, matching the two that SetEquippedPotionPChangeItemEquipped writes.
    /// </summary>
    public N_Item[] equippedPotion = new N_Item[2];
    public N_Item[] equippedAugmented;
    public P_Gyro equippedGyro;
    public N_TrStage[] unlockedStages;
    public int regInit;
    public string regDef;

    /// <summary>
    /// Creates one GyroState per catalogue gyro, in catalogue order, with the enum's default state
    /// and each gyro's own rank.
    /// </summary>
    public UserData()
    {
        P_Gyro[] allGyros = DataViewManager.Instance.GetAllGyro();
        gyrosState = new GyroState[allGyros.Length];
        for (int i = 0; i < gyrosState.Length; i++)
        {
            gyrosState[i] = new GyroState(allGyros[i]);
        }
    }

    /// <summary>
    /// For every stored gyro whose id appears in updatedGyro, replaces its data, marks it Unlocked
    /// and sets current_rank from the new rank ID. Ids absent from the catalogue are ignored, and a
    /// null argument or state array does nothing.
    /// </summary>
    public void UnlockOrEvoGyros(P_Gyro[] updatedGyro)
    {
        if (updatedGyro != null && gyrosState != null)
        {
            for (int i = 0; i < gyrosState.Length; i++)
            {
                for (int j = 0; j < updatedGyro.Length; j++)
                {
                    if (gyrosState[i].gyro.id == updatedGyro[j].id)
                    {
                        gyrosState[i].gyro = updatedGyro[j];
                        gyrosState[i].state = UnlockGyroState.Unlocked;
                        gyrosState[i].current_rank = (GyroRank) updatedGyro[j].rank.ID;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts unlocked gyros whose current rank equals rank; gyrosState must be non-null.
    /// </summary>
    public int GetHaveGyroRank(GyroRank rank)
    {
        int count = 0;
        for (int i = 0; i < gyrosState.Length; i++)
        {
            if (gyrosState[i].state == UnlockGyroState.Unlocked &&
                gyrosState[i].current_rank == rank)
            {
                count += 1;
            }
        }

        return count;
    }


    /// <summary>
    /// Concatenates potions, chips, blueprints, gyro data and parts in that order, skipping null
    /// arrays, so pack and tools items are left out. The result is also stored in inventory and is
    /// written out on the next save.
    /// </summary>
    public P_Item[] GetInventory()
    {
        List<P_Item> items = new List<P_Item>();
        if (potions != null)
        {
            items.AddRange(potions);
        }

        if (augmentationChip != null)
        {
            items.AddRange(augmentationChip);
        }

        if (blueprints != null)
        {
            items.AddRange(blueprints);
        }

        if (gyroData != null)
        {
            items.AddRange(gyroData);
        }

        if (parts != null)
        {
            items.AddRange(parts);
        }

        inventory = new P_Item[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            inventory[i] = items[i];
        }

        return inventory;
    }
}

/// <summary>
/// Holds the unlock state and current rank for one catalogue gyro.
/// </summary>
[Serializable]
public class GyroState
{
    public UnlockGyroState state;
    public P_Gyro gyro;
    /// <summary>
    /// The constructor always overwrites this default with the gyro's own rank.
    /// </summary>
    public GyroRank current_rank = GyroRank.Kilo;

    public GyroState(P_Gyro pGyro)
    {
        gyro = pGyro;
        current_rank = (GyroRank) pGyro.rank.ID;
    }
}
