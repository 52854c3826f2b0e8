/*
 * Holds inspector-assigned values and UI references for three spinners: names, skill names and
 * descriptions, upgrade costs, prices, purchased and unpurchased display objects, and each
 * spinner's level, speed, health and damage with their increments and caps. It has no methods, so
 * its values change only through the inspector or through other code writing the public fields.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameData : MonoBehaviour {

    public GameObject uiManager;
    public int coin, coinGold, coinSilver, coinBronze;
    public string nameSpiner1, nameSpiner2, nameSpiner3;
    public string nameSpiner1SkillName, nameSpiner2SkillName, nameSpiner3SkillName;
    public string textSpiner1SkillDesc, textSpiner2SkillDesc, textSpiner3SkillDesc;
    public Text nameSpiner1Text, nameSpiner2Text, nameSpiner2TextPurchased, nameSpiner3Text, nameSpiner3TextPurchased;
    public Text skillSpiner1, skillSpiner2, skillSpiner3;
    public Text skillSpiner1Desc, skillSpiner2Desc, skillSpiner3Desc;
    /// <summary>
    /// These are private and not marked SerializeField, so unlike the fields around them they are
    /// not set in the inspector and start at zero.
    /// </summary>
    int upgradeSpiner1Need, upgradeSpiner2Need, upgradeSpiner3Need ;
    public Text upgradeSpiner1NeedText, upgradeSpiner2NeedText, upgradeSpiner3NeedText;
    /// <summary>
    /// Only spinners 2 and 3 carry a price and a purchase state; spinner 1 has none.
    /// </summary>
    public int priceSpiner2, priceSpiner3;
    public GameObject purchasedSpiner2, unpurchasedSpiner2 ;
    int statusBuySpiner2;
    public GameObject purchasedSpiner3, unpurchasedSpiner3 ;
    int statusBuySpiner3;
    public Text priceSpiner2Text, priceSpiner3Text;
    public Text priceSpiner2TextMenu, priceSpiner3TextMenu;
    public float upgradeSpeed, upgradeHealth, upgradeDamage;
    public float upgradeIncreaseSpeed, upgradeIncreaseDamage;
    public float upgradeSpeedMax, upgradeDamageMax;
    public int spiner1Level;
    public float spiner1Speed, spiner1Health, spiner1Damage;
    public float spiner1IncreaseSpeed, spiner1IncreaseDamage;
    public float spiner1SpeedMax, spiner1DamageMax;
    public int spiner2Level;
    public float spiner2Speed, spiner2Health, spiner2Damage;
    public float spiner2IncreaseSpeed, spiner2IncreaseDamage;
    public float spiner2SpeedMax, spiner2DamageMax;
    public int spiner3Level;
    public float spiner3Speed, spiner3Health, spiner3Damage;
    public float spiner3IncreaseSpeed, spiner3IncreaseDamage;
    public float spiner3SpeedMax, spiner3DamageMax;
}
