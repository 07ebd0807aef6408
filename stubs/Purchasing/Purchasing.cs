// Stands in for Unity IAP (UnityEngine.Purchasing), the store billing plug-in. It initialises with
// the builder's products; every purchase is answered unpaid (OnPurchaseFailed) on the next frame,
// unless a test has called Billing.PayNextPurchase(); restore finds nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    /// <summary>The test-only switch: the next purchase is paid (ProcessPurchase), once.</summary>
    public static class Billing
    {
        internal static bool payNext;

        public static void PayNextPurchase()
        {
            payNext = true;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreConfiguration
    {
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    /// <summary>Store-specific product ids: a collection initialiser of { id, store... }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            return (T)(IStoreConfiguration)new StoreConfiguration();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The product type and the store-specific ids are dropped; Unity IAP uses those ids to
            // name the product in each store.
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    class StoreConfiguration : IGooglePlayConfiguration
    {
        public void SetPublicKey(string key)
        {
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.definitions)
                products.Add(new Product(definition));
            Store store = new Store(listener, new ProductCollection(products.ToArray()));
            Debug.Log("[Billing] initialised with " + products.Count + " products");
            // Initialisation always succeeds here, even with no products, so OnInitializeFailed is
            // never called; Unity IAP calls it, for example with NoProductsAvailable, when no
            // product can be fetched from the store.
            NextFrame.Call(() => listener.OnInitialized(store, store));
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        int transactions;

        public ProductCollection products { get; private set; }

        public Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            bool paid = Billing.payNext;
            Billing.payNext = false;
            Debug.Log("[Billing] purchase " + product.definition.id + (paid ? ": paid (test)" : ": unpaid"));
            NextFrame.Call(() =>
            {
                if (paid)
                {
                    transactions++;
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"test-" + transactions + "\",\"Payload\":\"\"}";
                    // The returned result is not read, and nothing is ever delivered again, unlike
                    // Unity IAP, which delivers a purchase again when its processing was left
                    // pending.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(IStoreExtension)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Nothing is restored and the callback always gets true; on Apple's store Unity IAP
            // first calls ProcessPurchase again for each restored purchase.
            Debug.Log("[Billing] restore: nothing to restore");
            if (callback != null)
                NextFrame.Call(() => callback(true));
        }
    }
}
