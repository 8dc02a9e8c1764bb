/*
 * Sets up Unity IAP at Start with three consumable booster products and one non-consumable
 * remove-ads product. It keeps the store controller once OnInitialized passes it in, and uses it
 * to answer the shop's price, ownership and buy requests. IAP calls ProcessPurchase for each
 * completed purchase: a booster purchase adds to Database and opens PopupControl's buySuccess,
 * while remove_ads stores the flag that AdMobAds.ShowInterstitial checks. Because the object
 * survives scene loads, the one made in the Loading scene serves both the home and game scenes.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The shop's store, over Unity IAP: boosters (consumable) and remove-ads (non-consumable). A
/// completed purchase grants its boosters, or turns the plain video ads off.
/// </summary>
public class PurchaserManager : MonoBehaviour, IStoreListener
{
    public static PurchaserManager Instance;
    private const string TAG = "PurchaserManager";

    private IStoreController storeController;

    private void Awake()
    {
        // Keeps this object alive through scene changes, so Instance stays valid after the Loading
        // scene.
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("buy_search", ProductType.Consumable);
        builder.AddProduct("buy_swap", ProductType.Consumable);
        builder.AddProduct("buy_time", ProductType.Consumable);
        builder.AddProduct("remove_ads", ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    /// <summary>
    /// Null until the store is initialized, so the shop keeps its own text.
    /// </summary>
    public string GetPriceByProductId(string productId)
    {
        if (storeController == null)
        {
            return null;
        }

        return storeController.products.WithID(productId).metadata.localizedPriceString;
    }

    /// <summary>
    /// Before the store is initialized this gives false, even for a product already owned.
    /// </summary>
    public bool IsPurchaseredProductId(string productId)
    {
        return storeController != null && storeController.products.WithID(productId).hasReceipt;
    }

    public void BuyProductID(string productId)
    {
        if (storeController == null)
        {
            DEBUG.LogError(TAG, "BuyProductID Failed : store not initialized");
            return;
        }

        storeController.InitiatePurchase(storeController.products.WithID(productId));
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        switch (args.purchasedProduct.definition.id)
        {
            case "buy_search":
                // Search and swap each add 15 boosters and time adds 5, and buySuccess shows the
                // same number. These lines read PopupControl.Instance, which is null while no
                // PopupControl is alive.
                Database.Instance.SuggestCount += 15;
                PopupControl.Instance.buySuccess.Show(15);
                break;
            case "buy_swap":
                Database.Instance.SwapCount += 15;
                PopupControl.Instance.buySuccess.Show(15);
                break;
            case "buy_time":
                Database.Instance.TimeCount += 5;
                PopupControl.Instance.buySuccess.Show(5);
                break;
            case "remove_ads":
                // Saved at once so that the flag outlives the app even if it closes before
                // PlayerPrefs is saved elsewhere.
                PlayerPrefs.SetInt("remove_ads", Utillib.TRUE);
                PlayerPrefs.Save();
                PopupControl.Instance.popupShop.HideButtonRemoveAds();
                break;
        }

        // Complete tells IAP that the purchase was delivered, so it is not handed to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A failed purchase is only logged; nothing is granted or shown.
        DEBUG.LogError(TAG, "OnPurchaseFailed " + product.definition.id + " : " + failureReason);
    }
}
