using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class IapManager : IStoreListener
{
    private static readonly IapManager instance = new IapManager();
    #region PROPERTIES

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private static string kProductIDConsumable;
    private static string kProductIDNonConsumable;
    private static string kProductIDSubscription;
    
    private Action<Product[]> _onInitialized;
    private Action<string> _onInitializeFailed;
    
    private Action<Product> _onPurchaseSuccess;
    private Action<string> _onPurchaseFailed;
    #endregion

    #region SINGLETON IMPLEMENTATION
    
    static IapManager() {

        kProductIDConsumable = "consumable";
        kProductIDNonConsumable = "nonconsumable";
        kProductIDSubscription = "subscription";
    }

    private IapManager()
    {
    }

    public static IapManager Instance
    {
        get
        {
            return instance;
        }
    }

    
    #endregion
    
    #region PUBLIC_METHOD

    public void Init(string[] payCodes, Action<Product[]> onInitialized, Action<string> onInitializeFailed)
    {
        if (m_StoreController == null)
        {
            _onInitialized = onInitialized;
            _onInitializeFailed = onInitializeFailed;
            InitializePurchasing(payCodes);
        }
    }

    public void InitializePurchasing(string[] paycodes)
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (string code in paycodes)
        {
            builder.AddProduct(code, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public string GetProductLocalPrice(string productID)
    {
        string priceValue = string.Empty;

        if (IsInitialized())
        {
            priceValue = m_StoreController.products.WithID(productID).metadata.isoCurrencyCode +
                         " " +
                         m_StoreController.products.WithID(
                             productID).metadata.localizedPrice;
        }

        return priceValue;
    }

    public void BuyProductID(string productId,
        Action<Product> onPurchaseSuccess, Action<string> onPurchaseFailed)
    {
        if (IsInitialized())
        {
            _onPurchaseSuccess = onPurchaseSuccess;
            _onPurchaseFailed = onPurchaseFailed;

            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {

            }
        }
        else
        {
            if (onPurchaseFailed != null)
            {
                onPurchaseFailed("Buy product failed, no internet connection.");
                onPurchaseFailed = null;
            }
        }
    }

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... stop restoring.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
        }
    }

    #endregion

    #region IStoreListener

    void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;

        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        if (_onInitialized != null)
        {
            _onInitialized(controller.products.all);
            _onInitialized = null;
        }
    }

    void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has failed.

        if (_onInitializeFailed != null)
        {
            _onInitializeFailed(error.ToString());
            _onInitializeFailed = null;
        }
    }

    void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail.

        if (_onPurchaseFailed != null)
        {
            _onPurchaseFailed(failureReason.ToString());
            _onPurchaseFailed = null;
        }
    }

    PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
        {
            
        }
        // A non-consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable,
            StringComparison.Ordinal))
        {
        }
        // A subscription product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription,
            StringComparison.Ordinal))
        {
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
        }

        if (_onPurchaseSuccess != null)
        {
            _onPurchaseSuccess(args.purchasedProduct);
            _onPurchaseSuccess = null;
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.
        return PurchaseProcessingResult.Complete;
    }

    

    #endregion
}
