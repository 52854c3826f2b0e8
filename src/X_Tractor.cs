/*
 * Turns the server's item and gyro strings into client objects. Item lists come as "ID,q;ID,q",
 * gyro and slot lists as "ID;ID". Items resolve to the database's shared P_Item (its quantity set
 * from the string: the workshop reads owned counts from these objects), gyros to the database's
 * P_Gyro; ids the database does not know are skipped. An item the player holds whose count the
 * string does not repeat (a reward list: "IM046,2" while 5 are held) comes as a copy carrying the
 * listed quantity, so the held count is not overwritten before the reward is added to it.
 * An empty or null string gives null wherever the callers index the result.
 */
using System;
using System.Collections.Generic;

public static class X_Tractor
{
    private const int AUG_CHIP_SLOTS = 5;
    private const string LOCKED_SLOT = "-1";

    public static P_Item[] Items(string s)
    {
        if (string.IsNullOrEmpty(s)) return null;
        List<P_Item> items = new List<P_Item>();
        foreach (N_Item n in NItems(s))
        {
            P_Item item = X_Client.Instance.DatabaseManager.GetPItemByID(n.ItemID);
            if (item != null)
            {
                if (item.quantity != n.Quantity && Held(item))
                {
                    item = Copy(item);
                }
                item.quantity = n.Quantity;
                items.Add(item);
            }
        }
        return items.ToArray();
    }

    private static bool Held(P_Item item)
    {
        P_Item[][] owned = { UserDataManager.Potions, UserDataManager.Parts, UserDataManager.GyroData, UserDataManager.Blueprints,
            UserDataManager.AugmentationChip, UserDataManager.PackItem, UserDataManager.ToolsItems };
        return Array.Exists(owned, list => list != null && Array.IndexOf(list, item) >= 0);
    }

    private static P_Item Copy(P_Item item)
    {
        P_Item copy = new P_Item(new B_Item());
        copy.id = item.id;
        copy.name = item.name;
        copy.description = item.description;
        copy.sellPrice = item.sellPrice;
        copy.type = item.type;
        copy.rank = item.rank;
        return copy;
    }

    public static P_Gyro[] Gyros(string s)
    {
        List<P_Gyro> gyros = new List<P_Gyro>();
        foreach (string id in Ids(s))
        {
            P_Gyro gyro = X_Client.Instance.DatabaseManager.GetPGyroByID(id.Split(',')[0]);
            if (gyro != null)
            {
                gyros.Add(gyro);
            }
        }
        return gyros.ToArray();
    }

    public static P_ItemEquipped[] ItemsEquipped(string s)
    {
        if (string.IsNullOrEmpty(s)) return null;
        return Array.ConvertAll(s.Split(';'), t => new P_ItemEquipped { obj = NItem(t) });
    }

    public static P_GyroEquipped[] GyrosEquipped(string s)
    {
        if (string.IsNullOrEmpty(s)) return null;
        return Array.ConvertAll(Ids(s), t => new P_GyroEquipped { obj = X_Client.Instance.DatabaseManager.GetPGyroByID(t) });
    }

    public static P_AugChipEquipped[] AugChipsEquipped(string s)
    {
        if (string.IsNullOrEmpty(s)) return null;
        string[] ids = s.Split(';');
        P_AugChipEquipped[] slots = new P_AugChipEquipped[Math.Max(ids.Length, AUG_CHIP_SLOTS)];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = new P_AugChipEquipped();
            slots[i].obj.ItemID = i < ids.Length ? ids[i] : LOCKED_SLOT;
        }
        return slots;
    }

    public static N_Item[] NItems(string s)
    {
        return Array.ConvertAll(Ids(s), NItem);
    }

    private static string[] Ids(string s)
    {
        return string.IsNullOrEmpty(s) ? new string[0] : s.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
    }

    private static N_Item NItem(string pair)
    {
        string[] parts = pair.Split(',');
        N_Item item = new N_Item();
        item.ItemID = parts[0];
        item.Quantity = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        return item;
    }
}
