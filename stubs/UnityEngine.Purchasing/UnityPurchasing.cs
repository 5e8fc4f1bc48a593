// Stand-in for the engine's in-app purchasing service (the store, billing): the module, the builder and the store itself.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing {
	public class StandardPurchasingModule : IPurchasingModule {
		// Set only by a test: purchases are paid; otherwise every purchase answers unpaid.
		public static bool approvePurchases = false;

		// Non-consumables bought so far (the store account), replayed by RestoreTransactions.
		public static readonly List<string> ownedProducts = new List<string>();

		// The store console's list, keyed by the last dot-part of a product id.
		internal static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
			{ "coins1", "$0.99" }, { "coins2", "$1.99" }, { "coins3", "$4.99" },
			{ "clams1", "$0.99" }, { "clams2", "$2.99" }, { "clams3", "$4.99" },
			{ "coindoubler", "$1.99" },
			{ "shark", "$0.99" }, { "turtle", "$0.99" }
		};

		/// <summary>
		/// Gives a new module on each call, whereas the real Instance returns one shared module.
		/// </summary>
		public static StandardPurchasingModule Instance() {
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) {
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing {
		/// <summary>
		/// Answers the listener before returning. The real Initialize answers later and
		/// asynchronously, after contacting the store.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			Store store = new Store(listener, builder.definitions);
			if (!store.AnyAvailable()) {
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			} else {
				listener.OnInitialized(store, store);
			}
		}
	}

	internal class Store : IStoreController, IExtensionProvider, IAppleExtensions {
		private readonly IStoreListener listener;
		private readonly Product[] productList;
		private static int transactionCount = 0;

		public ProductCollection products { get; private set; }

		public Store(IStoreListener listener, List<ProductDefinition> definitions) {
			this.listener = listener;
			productList = definitions.ConvertAll(definition => {
				string[] parts = definition.id.Split('.');
				string price;
				bool listed = StandardPurchasingModule.prices.TryGetValue(parts[parts.Length - 1], out price);
				return new Product { definition = definition, availableToPurchase = listed, metadata = new ProductMetadata(listed ? price : string.Empty) };
			}).ToArray();
			products = new ProductCollection(productList);
		}

		public bool AnyAvailable() {
			return Array.Exists(productList, product => product.availableToPurchase);
		}

		public void InitiatePurchase(Product product) {
			if (!StandardPurchasingModule.approvePurchases || !product.availableToPurchase) {
				Debug.Log("Store: purchase of " + product.definition.id + " not paid");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			if (product.definition.type == ProductType.NonConsumable && !StandardPurchasingModule.ownedProducts.Contains(product.definition.id)) {
				StandardPurchasingModule.ownedProducts.Add(product.definition.id);
			}
			Deliver(product);
		}

		private void Deliver(Product product) {
			transactionCount++;
			product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transactionCount + "\",\"Payload\":\"\"}";
			// The returned result is ignored, so no purchase stays pending. A real store keeps
			// redelivering a purchase until it is answered Complete or confirmed.
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() {
			return this is T ? (T)(object)this : default(T);
		}

		public void RestoreTransactions(Action<bool> callback) {
			foreach (string id in StandardPurchasingModule.ownedProducts.ToArray()) {
				Product product = products.WithID(id);
				if (product != null) Deliver(product);
			}
			callback(true);
		}
	}
}
