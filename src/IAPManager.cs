using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public Text CoinValue;

    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;

    private bool m_PurchaseInProgress;
    private int m_SelectedItemIndex = -1; // -1 == no product

    public UnityEngine.UI.Button[] BtProduct;
    private UnityEngine.UI.Selectable m_InteractableSelectable;

    List<Product> Products;
    
    public void Awake()
    {
        Products = new List<Product>();
        var module = StandardPurchasingModule.Instance();

        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(module);

        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

        builder.AddProduct("gold_1", ProductType.Consumable, new IDs { { "gold_1", MacAppStore.Name},{ "gold_1", GooglePlay.Name} });
        builder.AddProduct("gold_2", ProductType.Consumable, new IDs { { "gold_2", MacAppStore.Name},{ "gold_2", GooglePlay.Name} });
        builder.AddProduct("gold_3", ProductType.NonConsumable, new IDs { { "gold_3", MacAppStore.Name},{ "gold_3", GooglePlay.Name} });
        builder.AddProduct("gold_4", ProductType.Subscription, new IDs { { "gold_4", MacAppStore.Name},{ "gold_4", GooglePlay.Name} });

        // Writes builder.products, so it must come after every AddProduct call.
        builder.Configure<IAmazonConfiguration>().WriteSandboxJSON(builder.products);
        // Must come last, because Initialize reads the finished builder.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Fills the buttons in order. BtProduct must be at least as long as items.
    /// </summary>
    private void InitUI(IEnumerable<Product> items)
    {
        int i = 0;
        foreach (var item in items)
        {
            BtProduct[i].SendMessage("SetInfo", new string[] { item.metadata.localizedTitle, item.metadata.localizedPrice.ToString(), item.metadata.isoCurrencyCode });
            i++;
        }
    }

    public void OnBuyButton(int prdIndex)
    {
        if (m_PurchaseInProgress == true)
        {
            return;
        }

        // prdIndex indexes products.all, the same order the buttons were filled in. This must only
        // run after OnInitialized has set m_Controller.
        m_Controller.InitiatePurchase(m_Controller.products.all[prdIndex]);
        // Cleared again only by ProcessPurchase or OnPurchaseFailed, so until one of them runs,
        // every later buy request is ignored.
        m_PurchaseInProgress = true;
    }

    void OnEnable()
    {
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        //Init UI all available products 
        InitUI(controller.products.all);

        // On Apple platforms we need to handle deferred purchases caused by Apple's Ask to Buy feature.
        // On non-Apple platforms this will have no effect; OnDeferred will never be called.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        // With no products, the index stays at -1.
        if (m_Controller.products.all.Length > 0)
        {
            m_SelectedItemIndex = 0;
        }

        // BtProduct needs at least as many entries as products.all, or this throws partway
        // through. This runs after InitUI, so each button ends up with the formatted price string.
        for (int i = 0; i < m_Controller.products.all.Length; i++)
        {
            Product product = m_Controller.products.all[i];
            BtProduct[i].SendMessage("SetInfo", new string[] { product.metadata.localizedTitle, product.metadata.localizedPriceString, product.metadata.isoCurrencyCode });
            Products.Add(product);
        }
    }

    void OnDeferred(Product item)
    {
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                {
                    break;
                }
            case InitializationFailureReason.PurchasingUnavailable:
                {
                    // Ask the user if billing is disabled in device settings.
                    break;
                }
            case InitializationFailureReason.NoProductsAvailable:
                {
                    // Developer configuration error; check product metadata.
                    break;
                }
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        m_PurchaseInProgress = false;

        // The IDs table registers every product under its own name on each store, so
        // storeSpecificId equals the product id here. An id not listed grants nothing but is still
        // returned as Complete.
        if (e.purchasedProduct.definition.storeSpecificId.Equals("gold_1"))
            PlayData.AddGold(3000);
        else if (e.purchasedProduct.definition.storeSpecificId.Equals("gold_2"))
            PlayData.AddGold(10000);
        else if (e.purchasedProduct.definition.storeSpecificId.Equals("gold_3"))
            PlayData.AddGold(20000);
        else if (e.purchasedProduct.definition.storeSpecificId.Equals("gold_4"))
            PlayData.AddGold(30000);

        // Sends the new total, not the amount just added.
        RefreshGoldUI();

        // Return a flag indicating wither this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason p)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        m_PurchaseInProgress = false;
    }

    private void RefreshGoldUI()
    {
        CoinValue.SendMessage("DoChangeValueAnimation", PlayData.GetGold());
    }


}
