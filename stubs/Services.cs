// Stands in for the ad and store services the game talks to: Unity Ads (UnityEngine.Advertisements),
// Unity IAP (UnityEngine.Purchasing) and AdMob (GoogleMobileAds.Api). Each prints one line per call it gets.
// The ad is always watched to the end; the store declines every payment unless a test sets it to pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("Advertisement.Show {0}", placementId);
            // The callback runs inside Show, with Finished, before Show returns; in Unity Ads it
            // comes only after the ad closes.
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Always true here; in Unity IAP it depends on what the store reported for the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ids.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Only a test's own call sets the store to pay.
        internal static bool paysForPurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Console.WriteLine("UnityPurchasing.Initialize {0}", string.Join(" ", builder.ids));
            Store store = new Store(listener);
            store.products.all.AddRange(builder.ids.Select(id => new Product { definition = new ProductDefinition { id = id } }));
            // OnInitialized is called before Initialize returns, and OnInitializeFailed never is;
            // Unity IAP reports one or the other later, once the store answers.
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public Store(IStoreListener listener) { this.listener = listener; }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("Store.InitiatePurchase {0}: {1}", product.definition.id, paysForPurchases ? "paid" : "payment declined");
                if (paysForPurchases)
                {
                    // ProcessPurchase runs inside InitiatePurchase here; in Unity IAP it comes
                    // later, after the store completes the payment.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public bool isShown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { Console.WriteLine("BannerView {0} {1}", adUnitId, position); }

        public void LoadAd(AdRequest request) { Console.WriteLine("BannerView.LoadAd"); }

        public void Show()
        {
            Console.WriteLine("BannerView.Show");
            isShown = true;
        }

        public void Hide()
        {
            Console.WriteLine("BannerView.Hide");
            isShown = false;
        }
    }
}
