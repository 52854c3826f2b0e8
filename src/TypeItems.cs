/*
 * Item type ids the workshop switches on, equal to the ItemType values (P_Item.type.ID). Gyro is
 * the part type: parts are shown on the workshop's gyro tab.
 */
public enum TypeItems
{
    Potion = 1,
    Gyro = 2,
    Blueprint = 6,
    GyroData = 8,
    Augmented = 9,
    Pack = 10,
    Tools = 12
}
