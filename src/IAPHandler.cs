/*
 * Bridges the game and IapManager for consumable purchases. Init turns B_IAP entries into IAPItem
 * records and starts store setup; prices are filled in when the store reports ready. A purchase
 * first sends an AppsFlyer event and a VERIFY command through X_Client. The caller's success
 * callback runs only after a receipt is confirmed, either in that path or in doVerifyReceipt.
 * doVerifyReceipt posts encrypted JSON to hosts listed in a downloaded text file until one
 * answers. Purchases awaiting confirmation are kept in an encrypted PlayerPrefs list and verified
 * one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPHandler : SingletonMonoBehaviour<IAPHandler>
{
    #region PROPERTIES
	/// <summary>
	/// A changing time-and-random suffix is appended to this query, so each fetch uses a distinct
	/// URL.
	/// </summary>
	const string DNS_LINK = "https://storage.googleapis.com/platform-bucket/platformList.txt?a=";
    /// <summary>
    /// Replaced inside VERIFY_LINK by each host read from the downloaded list.
    /// </summary>
    public const string LINK = "https://platform.example";
    public string VERIFY_LINK = "https://platform.example/tr/pkg/receipt.validator.php";
    public string APIKey = "YOUR_API_KEY";
    public int VERSION = 1;
    /// <summary>
    /// Static, so every instance shares it; entry i corresponds to store product i in
    /// OnInitialized.
    /// </summary>
    public static IAPItem[] _iapItems;
    /// <summary>
    /// Purchases awaiting verification; only entry 0 is sent at a time.
    /// </summary>
    private List<PendingVerifyProduct> pendingProducts = new List<PendingVerifyProduct>();
    private string platform = "google";
    private const string pendingProductKey = "pendingProducts";

    /// <summary>
    /// _isInitiating blocks a second store setup while one is running; _isInitiated is set only
    /// after OnInitialized.
    /// </summary>
    private bool _isInitiated;
    private bool _isInitiating;
    /// <summary>
    /// Only one purchase callback is held, so a new BuyProductID replaces one still waiting for
    /// verification.
    /// </summary>
    private Action<IAPItem> _onPurchaseSuccess;

    private Action<IAPItem[]> _onInitilizeSuccess;
    private Action<string> _onInitializeFail;

    public Text logText;
    #endregion

    #region PUBLIC_METHOD

    public void Init(Action<IAPItem[]> onInitializeSuccess,
        Action<string> onInitilizeFail, B_IAP[] iaps)
    {
        if (onInitializeSuccess != null)
        {
            onInitializeSuccess(_iapItems);
        }
        _onInitilizeSuccess = onInitializeSuccess;
        _onInitializeFail = onInitilizeFail;
        // Only the first call builds the item list and starts the store. Calls made during setup
        // just replace the stored callbacks, so the latest ones receive the result.
        if (!_isInitiated)
        {
            if (!_isInitiating)
            {
                _isInitiating = true;
                _iapItems = new IAPItem[iaps.Length];
                string[] iapIDList = new string[_iapItems.Length];
                for (int i = 0; i < iaps.Length; i++)
                {
                    // The price reads Buy until the store supplies localized prices.
                    _iapItems[i] = new IAPItem("Buy", iaps[i].Description, iaps[i].SKU, iaps[i].Name);
                    iapIDList[i] = iaps[i].SKU;
                }

                // IapManager registers every SKU as a consumable and ignores this call if its
                // store controller already exists.
                IapManager.Instance.Init(iapIDList, OnInitialized, OnInitializeFail);
            }
        }
        else
        {
            if (onInitializeSuccess != null) onInitializeSuccess(_iapItems);
        }
    }

    /// <summary>
    /// Failures go straight to the caller. Success is routed through OnPurchaseSuccess so
    /// verification happens first.
    /// </summary>
    public void BuyProductID(string productId,
        Action<IAPItem> onPurchaseSuccess, Action<string> onPurchaseFail)
    {
        _onPurchaseSuccess = onPurchaseSuccess;
        IapManager.Instance.BuyProductID(productId, OnPurchaseSuccess, onPurchaseFail);
    }

    #endregion

    #region PRIVATE_METHODS

    private void OnInitialized(Product[] products)
    {
        for (int i = 0; i < products.Length; i++)
        {
            // Copied by index. Example: code USD and price 0.99 give "USD 0.99".
            _iapItems[i].price = products[i].metadata.isoCurrencyCode + " " + products[i].metadata.localizedPrice.ToString();
        }
        if (_onInitilizeSuccess != null)
        {
            _onInitilizeSuccess(_iapItems);
            // Cleared so the callback fires once per setup.
            _onInitilizeSuccess = null;
        }
        _isInitiated = true;
        _isInitiating = false;
    }
    
    private void OnInitializeFail(string reason)
    {
        if (_onInitializeFail != null)
        {
            _onInitializeFail(reason);
        }
        // Cleared so a later Init can try setup again.
        _isInitiating = false;
    }

    private void OnPurchaseSuccess(Product purchasedProduct)
    {
        // Revenue is the localized price as text, and quantity is fixed at 1 per purchase.
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("af_currency", purchasedProduct.metadata.isoCurrencyCode);
        eventValues.Add("af_revenue", purchasedProduct.metadata.localizedPrice.ToString());
        eventValues.Add("af_quantity", "1");
        
        AppsFlyer.trackRichEvent("af_purchase", eventValues);
        
        string receipt = purchasedProduct.receipt;
        string transactionId = purchasedProduct.transactionID;

        // Sends the raw receipt, transaction id and store product id with the VERIFY command.
        N_IAP _reqIAP = new N_IAP();
        _reqIAP.strJson = receipt;
        _reqIAP.orderId = transactionId;
        _reqIAP.sku = purchasedProduct.definition.id;

        X_Client.Instance.CommandManager.DoIAP(Enums.IAP_COMMAND.VERIFY, _reqIAP);
    }

    /// <summary>
    /// Exact ordinal match, and the verify reply's productId is lowercased first, so item ids must
    /// be lowercase to match. If no item matches, nothing runs.
    /// </summary>
    private void ProcessVerifiedProductId(string productId)
    {
        for (int i = 0; i < _iapItems.Length; i++)
        {
            if (String.Equals(productId, _iapItems[i].productId, StringComparison.Ordinal))
            {
                if (_onPurchaseSuccess != null)
                {
                    _onPurchaseSuccess(_iapItems[i]);
                    _onPurchaseSuccess = null;
                }
                return;
            }
        }
    }

    #endregion

    /// <summary>
    /// Adds device details to the payload and starts the retrying verify coroutine.
    /// </summary>
    public void doVerifyReceipt(string store, string data, string receipt, string transactionId)
    {
        PlatformJSON json = new PlatformJSON();
        json["data"] = data;
        json["receipt"] = receipt;
        json["transactionId"] = transactionId;
        json["deviceId"] = SystemInfo.deviceUniqueIdentifier;
        json["deviceName"] = SystemInfo.deviceName;
        json["deviceOS"] = SystemInfo.operatingSystem;
        json["store"] = store;
        StartCoroutine(connectToServerVerify(VERIFY_LINK, json));
    }

    /// <summary>
    /// Whole seconds since the Unix epoch; for example, 100 seconds after the epoch returns 100.
    /// </summary>
    public int getTimeStamp()
    {
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
        return cur_time;
    }

    private IEnumerator connectToServerVerify(string url, PlatformJSON _json)
    {
        Debug.Log("start to Verify Receipt : " + _json.serialized);
        string fullUrl = DNS_LINK + DateTime.Now.ToBinary().ToString() + "-" + UnityEngine.Random.Range(0, 100).ToString();
        Debug.Log("url: " + fullUrl );
        WWW dns = new WWW(fullUrl);
        yield return dns;
        string result1 = dns.text;
        // One host per line; each is trimmed before use.
        string[] result = result1.Split('\n');
        int len = result.Length;
        Debug.Log("result1: " + result1);
        bool verified = false;
        // Tries the hosts in file order, starting over from the first whenever a full pass fails.
        while (!verified)
        {
            for (int i = 0; i < len; i++)
            {
                // Refreshed on every attempt, so the hash below covers the current timestamp.
                _json["timestamp"] = getTimeStamp();
                _json["APIKey"] = APIKey;
                string strJson = _json.serialized;
                PlatformJSON json = new PlatformJSON();
                try
                {
                    json["content"] = MTPlatformEnc.Encrypt(strJson);
                    json["language"] = "Unity - C#";
                    json["version"] = VERSION;
                    // The hash covers the encrypted content joined to the timestamp with a hyphen.
                    json["hash"] = MTPlatformEnc.GenerateHash(MTPlatformEnc.Encrypt(strJson) + "-" + _json["timestamp"].ToString());
                }
                catch (Exception e)
                {
                    // The request is still sent with whatever fields were set before the
                    // exception.
                    Debug.Log(e.ToString());
                }
                Debug.Log("result2: " + json.serialized);

                WWWForm data = new WWWForm();
                data.AddField("body", json.serialized);
                byte[] rawData = data.data;
                string _url = url.Replace(LINK, result[i].Trim());
                _url = _url.Trim() + "?a=" + DateTime.Now.ToBinary().ToString() + "-" + UnityEngine.Random.Range(0, 100).ToString();
                WWW www = new WWW(_url, rawData);
                yield return www;
                string reqDe = MTPlatformEnc.Decrypt(www.text);
                Debug.Log("url3: " + _url);
                Debug.Log("body3: " + json.serialized);
                Debug.Log("raw3: " + www.text);
                Debug.Log("result3: " + reqDe + " end");
                PlatformJSON receiptJSON = null;
                // A non-empty decrypted reply counts as the receipt: it runs the buyer's callback,
                // drops the pending entry with that orderId, and starts verifying the next pending
                // one.
                if (reqDe != string.Empty)
                {
                    receiptJSON = new PlatformJSON(reqDe);
                    ProcessVerifiedProductId(receiptJSON.ToString("productId").ToLower());
                    RemoveAndSavePendingProduct(receiptJSON.ToString("orderId"));
                    ProcessPendingProducts(pendingProducts);
                }
                // A raw reply of 1 also ends the loop, but without running any callback.
                if (www.text == "1" || receiptJSON != null)
                {
                    verified = true;
                    break;
                }
            }
        }

        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Restores the encrypted pending list saved by SavePendingProduct and resumes verification
    /// with its first entry.
    /// </summary>
    void LoadSavedPendingProducts()
    {
        string loadedPendingProducts = PlayerPrefs.GetString(pendingProductKey);

        if (!string.IsNullOrEmpty(loadedPendingProducts))
        {
            string dec = MTPlatformEnc.Decrypt(loadedPendingProducts);
            PendingVerifyProductContainer results =
                JsonUtility.FromJson<PendingVerifyProductContainer>(dec);

            pendingProducts = results.products;
            ProcessPendingProducts(pendingProducts);
        }
    }


    void AddAndSavePendingProduct(PendingVerifyProduct p)
    {
        pendingProducts.Add(p);
        SavePendingProduct();
    }

    /// <summary>
    /// The whole list is rewritten each time, wrapped in a container and encrypted.
    /// </summary>
    void SavePendingProduct()
    {
        string container =
            MTPlatformEnc.Encrypt(JsonUtility.ToJson(new PendingVerifyProductContainer(
                pendingProducts)));
        PlayerPrefs.SetString(pendingProductKey, container);
    }

    /// <summary>
    /// Removes only the first entry with that transaction id, and saves even when none matched.
    /// </summary>
    void RemoveAndSavePendingProduct(string orderId)
    {
        for (int i = 0; i < pendingProducts.Count; i++)
        {
            if (pendingProducts[i].transactionId == orderId)
            {
                pendingProducts.RemoveAt(i);
                break;
            }
        }
        SavePendingProduct();
    }

    /// <summary>
    /// Only prods[0] is sent; the rest follow one by one as each success calls this again.
    /// </summary>
    void ProcessPendingProducts(List<PendingVerifyProduct> prods)
    {
        if (prods.Count > 0)
        {
            doVerifyReceipt(platform, prods[0].productId, prods[0].receipt, prods[0].transactionId);
        }
    }

    /// <summary>
    /// Runs the same completion steps as a successful server reply, after a 2-second wait, without
    /// any network call.
    /// </summary>
    private IEnumerator SimulateVerify(string productId, string transactionId)
    {
        yield return new WaitForSeconds(2f);
        ProcessVerifiedProductId(productId);
        RemoveAndSavePendingProduct(transactionId);
    }
}

/// <summary>
/// Wrapper object, because JsonUtility cannot serialize a bare List at the top level.
/// </summary>
[Serializable]
public class PendingVerifyProductContainer
{
    public List<PendingVerifyProduct> products;

    public PendingVerifyProductContainer(List<PendingVerifyProduct> products)
    {
        this.products = products;
    }
}

[Serializable]
public class PendingVerifyProduct
{
    public string transactionId;
    public string productId;
    public string receipt;

    public PendingVerifyProduct(string transactionId, string productId, string receipt)
    {
        this.transactionId = transactionId;
        this.productId = productId;
        this.receipt = receipt;
    }
}

[Serializable]
public class IAPItem
{
    public string price;
    public string description;
    public string productTitle;
    public string productId;

    /// <summary>
    /// The parameter order differs from the field order: productId comes third, and Init passes the
    /// SKU there.
    /// </summary>
    public IAPItem(string price, string description, string productId,
        string productTitle)
    {
        this.productId = productId;
        this.price = price;
        this.description = description;
        this.productTitle = productTitle;
    }
}

[Serializable]
public class IAPItemReward
{
    public IAPRewardType iapRewardType;
    public int amount;

    public IAPItemReward(int amount, IAPRewardType iapRewardType)
    {
        this.amount = amount;
        this.iapRewardType = iapRewardType;
    }
}
