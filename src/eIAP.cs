/*
 * Wraps Unity IAP behind static calls. Initialize registers the product IDs with the store in
 * lowercase and makes a persistent eIAP object the store listener. OnInitialized keeps the
 * controller and the Apple extension that Buy, GetPrice and Restore use, so those calls need ready
 * to be true first. The busy flag lets only one purchase or restore run at a time, and each
 * completion path clears it. showReward tells ProcessPurchase whether a finished transaction came
 * from Buy, which raises onStoreSuccess, or from Restore, which raises onStoreRestore; failures
 * raise onStoreFailed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using System;
using UnityEngine.Purchasing.Extension;

public class eIAP : MonoBehaviour, IStoreListener {
	private static bool debug = true;
	/// <summary>
	/// Set by Buy and Restore. Cleared by StoreSuccess, StoreFailed, StoreRestore and
	/// ReturnRestore, or by Buy itself when the product cannot be bought.
	/// </summary>
	private static bool busy = false;
	public static bool ready;
	
	public static bool showReward;

	private static string buyID = string.Empty;

	
	private static IStoreController m_Controller;
	
	
	private static IAppleExtensions m_AppleExtensions;
	
	public delegate void StoreEventHandler(string buyID);
	
	public static eIAP Instance;
	
	public static event StoreEventHandler onStoreSuccess;
	public static event StoreEventHandler onStoreFailed;
	public static event StoreEventHandler onStoreRestore;


	void Awake () {
		// Keeps the listener alive across scene loads, since store callbacks arrive on this
		// instance.
		DontDestroyOnLoad(this);
	}
	
	public static void Init(){		
		if(Instance == null){
			GameObject eIAP_GO = new GameObject("eIAP");
			Instance = eIAP_GO.AddComponent (typeof(eIAP)) as eIAP;
		}
	}
	
	
	public static void Initialize (string[] productIDs, bool[] consumable)
	{		
		Init();

		busy = false;
		ready = false;

		var module = StandardPurchasingModule.Instance ();
		var builder = ConfigurationBuilder.Instance(module);
		
		for(int i = 0; i < productIDs.Length; i++){
			// consumable is read by the same index, so it needs at least as many entries as
			// productIDs.
			builder.AddProduct(productIDs[i].ToLower(), consumable[i] ? ProductType.Consumable : ProductType.NonConsumable);
		}
		
		UnityPurchasing.Initialize(Instance, builder);			
	}
	
	
	
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
				ready = true;
				m_Controller = controller;
				m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
	}
	
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
				Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
				Debug.Log("Receipt: " + e.purchasedProduct.receipt);
				
				if(showReward){
					StoreSuccess(e.purchasedProduct.definition.id);
				}else{
					StoreRestore(e.purchasedProduct.definition.id);
				}
				
				// Complete tells the store the transaction is finished at once, after the events
				// have been raised.
				return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
	{
				Debug.Log("Purchase failed: " + item.definition.id);
				Debug.Log(r);
				
				StoreFailed(item.definition.id);

	}
	
			public void OnInitializeFailed(InitializationFailureReason error) {
			Debug.Log("Billing failed to initialize!");
			
			switch (error)
				{
				case InitializationFailureReason.AppNotKnown:
							Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
							break;
				case InitializationFailureReason.PurchasingUnavailable:
							Debug.Log("Billing disabled!");
							break;
				case InitializationFailureReason.NoProductsAvailable:
							Debug.Log("No products available for purchase!");
							break;
				}
		}
		
		public static void Buy(string productID){


				if (busy) return;			
				busy = true;

				// Lowercased to match the IDs registered in Initialize.
				productID = productID.ToLower();
				showReward = true;
				buyID = productID;
				Product product = m_Controller.products.WithID(productID);
				if (product != null && product.availableToPurchase) {
						m_Controller.InitiatePurchase(product);
				} else {
						// No event is raised in this case, so callers only see busy cleared.
						busy = false;
				}
		}
		
		public static string GetPrice(string productID) {
			string productPrice = string.Empty;		
			
			productID = productID.ToLower();
			Product product = m_Controller.products.WithID(productID);
			if (product != null && product.availableToPurchase) {
					productPrice = product.metadata.localizedPriceString;
			}
			
			// Empty string when the product is unknown or not available to purchase.
			return productPrice;
		}
		
		public static void Restore() {
			if (busy) return;			
			busy = true;

				showReward = false;
				
				// Restored products come back through ProcessPurchase with showReward false.
				// ReturnRestore runs when the restore request finishes.
				m_AppleExtensions.RestoreTransactions(ReturnRestore);
		}
		
		public static void ReturnRestore(bool success) {
				busy = false;
				showReward = false;
				if(debug) Debug.Log("ESTORE: restored purchased products");
		}
		
		public static void StoreSuccess(string productID) {			
			busy = false;
			if(onStoreSuccess != null) onStoreSuccess(productID);
			
			if(debug) Debug.Log("ESTORE: StoreSuccess: " + productID);
		}
		
		public static void StoreFailed(string productID) {
			busy = false;
			if(onStoreFailed != null) onStoreFailed(productID);
			
			if(debug) Debug.Log("ESTORE: StoreFailed: " + productID);
		}
		
		public static void StoreRestore(string productID) {			
			busy = false;
			if(onStoreRestore != null) onStoreRestore(productID);
			
			if(debug) Debug.Log("ESTORE: StoreRestore" + productID);
		}

}
