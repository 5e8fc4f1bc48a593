// Stand-in for the engine's in-app purchasing service (the store, billing): products, listener and controller types.
using System;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable }

	/// <summary>
	/// Only Complete exists here. The real enum also has Pending, for purchases the game confirms
	/// later.
	/// </summary>
	public enum PurchaseProcessingResult { Complete }

	/// <summary>
	/// Only PaymentDeclined exists here. The real enum has more reasons, such as UserCancelled.
	/// </summary>
	public enum PurchaseFailureReason { PaymentDeclined }

	public enum InitializationFailureReason { AppNotKnown, PurchasingUnavailable, NoProductsAvailable }

	public class ProductDefinition {
		public string id;
		public ProductType type;

		public ProductDefinition(string id, ProductType type) {
			this.id = id;
			this.type = type;
		}
	}

	public class ProductMetadata {
		public string localizedPriceString;

		public ProductMetadata(string localizedPriceString) {
			this.localizedPriceString = localizedPriceString;
		}
	}

	public class Product {
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
		public string receipt;
	}

	public class ProductCollection {
		private readonly Product[] products;

		public ProductCollection(Product[] products) {
			this.products = products;
		}

		public Product WithID(string id) {
			return Array.Find(products, product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct;

		public PurchaseEventArgs(Product purchasedProduct) {
			this.purchasedProduct = purchasedProduct;
		}
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product item, PurchaseFailureReason r);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider {
		T GetExtension<T>();
	}

	public interface IAppleExtensions {
		void RestoreTransactions(Action<bool> callback);
	}
}
