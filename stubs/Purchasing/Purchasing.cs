// Stand-in for Unity's in-app purchasing (UnityEngine.Purchasing). No store can be had here: it
// initializes with the products the builder defines, has no prices to show, answers every purchase
// unpaid (OnPurchaseFailed) and every restore with false. Only a test's own call to
// StandInStore.CompletePurchase makes a purchase succeed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable,
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public class IDs : Dictionary<string, string>
    {
        public new void Add(string in_id, string in_store)
        {
            this[in_store] = in_id;
        }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is dropped in this stub, so a definition has no type; Unity's
        /// ProductDefinition keeps it.
        /// </summary>
        public ProductDefinition(string in_id, ProductType in_type)
        {
            id = in_id;
        }

        public string id { get; private set; }
        public bool enabled { get; private set; } = true;
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Unity fills the price from the store; this stub leaves it empty and uses the id as the
        /// title.
        /// </summary>
        public string localizedPriceString { get; internal set; } = string.Empty;
        public string localizedTitle { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition in_definition)
        {
            definition = in_definition;
            metadata = new ProductMetadata { localizedTitle = in_definition.id };
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase
        {
            // Every product counts as purchasable in this stub; in Unity this comes from the
            // store's answer.
            get { return true; }
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product[] all
        {
            get { return list.ToArray(); }
        }

        public Product WithID(string in_id)
        {
            return list.Find(product => product.definition.id == in_id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product in_product)
        {
            purchasedProduct = in_product;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule in_module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The store IDs are ignored in this stub; Unity maps each store's own ID to the product.
        /// </summary>
        public ConfigurationBuilder AddProduct(string in_id, ProductType in_type, IDs in_storeIDs)
        {
            products.Add(new ProductDefinition(in_id, in_type));
            return this;
        }
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs in_eventArgs);
        void OnPurchaseFailed(Product in_product, PurchaseFailureReason in_failure);
        void OnInitialized(IStoreController in_controller, IExtensionProvider in_extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string in_productId);
        void FetchAdditionalProducts(HashSet<ProductDefinition> in_products, Action in_successCallback, Action<InitializationFailureReason> in_failCallback);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> in_callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener in_listener, ConfigurationBuilder in_builder)
        {
            StandInStore store = new StandInStore(in_listener);
            foreach (ProductDefinition definition in in_builder.products)
            {
                store.products.list.Add(new Product(definition));
            }
            StandInStore.current = store;
            // OnInitialized runs before Initialize returns in this stub, whereas Unity initializes
            // asynchronously and calls back later.
            in_listener.OnInitialized(store, store);
        }
    }

    /// <summary>Not Unity's: the store's stand-in, see the top of this file.</summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static StandInStore current;
        readonly IStoreListener _listener;

        internal StandInStore(IStoreListener in_listener)
        {
            _listener = in_listener;
        }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(string in_productId)
        {
            Product product = products.WithID(in_productId) ?? new Product(new ProductDefinition(in_productId, ProductType.NonConsumable));
            _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public void FetchAdditionalProducts(HashSet<ProductDefinition> in_products, Action in_successCallback, Action<InitializationFailureReason> in_failCallback)
        {
            foreach (ProductDefinition definition in in_products)
            {
                if (products.WithID(definition.id) == null)
                {
                    products.list.Add(new Product(definition));
                }
            }
            in_successCallback();
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> in_callback)
        {
            in_callback(false);
        }

        /// <summary>For tests only: the store reports the product as paid for.</summary>
        public static PurchaseProcessingResult CompletePurchase(string in_productId)
        {
            Product product = current.products.WithID(in_productId) ?? new Product(new ProductDefinition(in_productId, ProductType.NonConsumable));
            return current._listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
