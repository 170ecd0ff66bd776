/*
 * Sets up the store once per run with the four consumable diamond packs, keeping the controller in
 * a static field so later scene loads skip initialising. BuyProductID hands a known, purchasable
 * product to the store and otherwise shows the failure message at once. The store then calls back
 * ProcessPurchase or OnPurchaseFailed.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// Sells the diamond packs through the store. A completed purchase credits the diamonds its product
/// id names ("diamond_500" gives 500); a failed one credits nothing and tells the player.
/// </summary>
public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    private static readonly string[] productIds = new string[] { "diamond_500", "diamond_1200", "diamond_7500", "diamond_19000" };

    private static IStoreController storeController;

    private void Start()
    {
        if (storeController == null)
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string productId in productIds)
            {
                builder.AddProduct(productId, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }
    }

    public void BuyProductID(string productId)
    {
        // storeController stays null until OnInitialized runs, so buying before initialisation, or
        // after it fails, goes straight to TellFailure.
        Product product = storeController != null ? storeController.products.WithID(productId) : null;

        if (product != null && product.availableToPurchase)
        {
            storeController.InitiatePurchase(product);
        }
        else
        {
            TellFailure();
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("InAppPurchaser OnInitializeFailed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Strips the prefix and parses the remaining number, so diamond_7500 adds 7500.
        Global.DIAMOND += Int32.Parse(args.purchasedProduct.definition.id.Replace("diamond_", string.Empty));
        // The #,###0 format groups thousands and still prints a zero, so 12345 shows as 12,345 and
        // 0 as 0.
        ScenesManager.shopDiamondText.text = string.Format("{0:#,###0}", Global.DIAMOND);
        ScenesManager.gpgsActivation.SaveData();

        // Complete tells the store the consumable has been delivered.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("InAppPurchaser OnPurchaseFailed: {0} {1}", product.definition.id, failureReason));
        TellFailure();
    }

    private void TellFailure()
    {
        ScenesManager.message.text = Localization.Instance.GetLocalString("shop_buyfail");
        ScenesManager.message.color = Color.white;
    }
}
