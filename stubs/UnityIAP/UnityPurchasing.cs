// Stand-in for Unity IAP's store (UnityPurchasing, ConfigurationBuilder, StandardPurchasingModule): the store starts at once and answers every purchase unpaid, unless a test sets UnityPurchasing.paysInTests.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string id, ProductType type)
        {
            // The product type is dropped here, whereas Unity IAP records it in the product's
            // definition.
            products.Add(new Product(new ProductDefinition(id)));
        }
    }

    public static class UnityPurchasing
    {
        // Only a test may set this, to make the store take the payment; cleared on Host.onReset.
        public static bool paysInTests;

        static UnityPurchasing()
        {
            Host.onReset += () => paysInTests = false;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, new ProductCollection(new List<Product>(builder.products)));
            Console.WriteLine("Unity IAP: store initialized with products [" + string.Join(", ", builder.products.ConvertAll(p => p.definition.id)) + "]");
            // The listener is called before Initialize returns, while Unity IAP calls
            // OnInitialized later, once the store has answered.
            listener.OnInitialized(store, store);
        }

        // The store is at once the controller, the extension provider and the Apple extension.
        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                if (paysInTests)
                {
                    Console.WriteLine("Unity IAP: purchase of " + product?.definition.id + " paid");
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Console.WriteLine("Unity IAP: purchase of " + product?.definition.id + " not paid (" + PurchaseFailureReason.PaymentDeclined + ")");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public T GetExtension<T>()
            {
                return this is T extension ? extension : default;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Console.WriteLine("Unity IAP: restore transactions, nothing to restore");
                // This stub always reports false, whereas Unity's Apple extension passes true when
                // the restore succeeds.
                callback?.Invoke(false);
            }
        }
    }
}
