using UnityEngine;
using UnityEngine.Purchasing; 
using UnityEngine.Purchasing.Security; 
using System.Collections.Generic; 
using System;

public class StoreKitDecorator : IStoreListener
{
	private static StoreKitDecorator _instance = null;
	private Dictionary<string, int> _productDictionary;
	private IStoreController _controller;
	private IAppleExtensions _appleExtensions;
	private bool _purchaseInProgress; 
	private Action<bool, int> _purchaseCompleteCallback; 
	
	
	private StoreKitDecorator()
	{
	}

	public bool isPurchaseInProgress
	{
		get { return _purchaseInProgress; }
	} 

	public static StoreKitDecorator instance
	{
		get
		{
			if (_instance == null) {
				_instance = new StoreKitDecorator();
			}
			return _instance;
		}
	}

	public void initialize()
	{
		Debug.Log("StoreKitDecorator::initialize()");
		
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		_productDictionary = new Dictionary<string, int> {{"com.nornemex.gempack_1", 10}, {"com.nornemex.gempack_2", 55},  {"com.nornemex.gempack_3", 120}, 
			{"com.nornemex.gempack_4", 250}, {"com.nornemex.gempack_5", 530}, {"com.nornemex.gempack_6", 1500}};
		
		builder.AddProduct("com.nornemex.gempack_1", ProductType.Consumable);
		builder.AddProduct("com.nornemex.gempack_2", ProductType.Consumable);
		builder.AddProduct("com.nornemex.gempack_3", ProductType.Consumable);
		builder.AddProduct("com.nornemex.gempack_4", ProductType.Consumable);
		builder.AddProduct("com.nornemex.gempack_5", ProductType.Consumable);
		builder.AddProduct("com.nornemex.gempack_6", ProductType.Consumable);
		UnityPurchasing.Initialize(this, builder);
	}
				
	public string GetIDbyAmount(int amount)
	{
		if (_productDictionary != null)
		{
			foreach (var pair in _productDictionary)
			{
				if (amount == pair.Value)
				{
					return pair.Key;
				}
			}
		}
		return null;
	}
	

	public string GetLocalPrice(int productIndex)
	{
		return _controller.products.all[productIndex].metadata.localizedPrice + " " + _controller.products.all[productIndex].metadata.isoCurrencyCode;
	}
	
	public void purchase(int productIndex, Action<bool, int> completeCallback)
	{
		Debug.Log("purchase(): productIndex=" + productIndex + ", completeCallback=" + completeCallback);
		
		if (_purchaseInProgress)
		{
			return;
		}
		_purchaseCompleteCallback = completeCallback;
		_purchaseInProgress = true;
		_controller.InitiatePurchase(_controller.products.all[productIndex]);
	}

	void OnDeferred(Product item) {
		Debug.Log ("OnDeferred: " + item.definition.id);
	}
	
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) 
	{
		Debug.Log("StoreKitDecorator::OnInitialized(): " + controller + ", " + extensions);
		
		_controller = controller;
		_appleExtensions = extensions.GetExtension<IAppleExtensions> (); 
		_appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
		Debug.Log("Available items:");
		foreach (var item in controller.products.all)
		{
			if (item.availableToPurchase)
			{
				Debug.Log(string.Join(" - ",
				                      new[] { item.metadata.localizedTitle,
					item.metadata.localizedDescription,
					item.metadata.isoCurrencyCode,
					item.metadata.localizedPrice.ToString(),
					item.metadata.localizedPriceString }));
			}
		}
	} 
	
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Debug.Log("StoreKitDecorator::OnInitializeFailed(): " + error);
	}
	
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		bool validPurchase = true;
		Debug.Log("StoreKitDecorator::ProcessPurchase(): " + e);
		
		Product purchasedProduct = e.purchasedProduct;
		Debug.Log("purchasedProduct: " + purchasedProduct);
		Debug.Log("Purchase id: " + purchasedProduct.definition.id);
		PurchaseReceipt purchasedProductReceipt = PurchaseReceipt.createFromJSON(purchasedProduct.receipt);
		
		Debug.Log("purchasedProductReceipt.Store: " + purchasedProductReceipt.Store);
		Debug.Log("purchasedProductReceipt.TransactionID: " + purchasedProductReceipt.TransactionID);
		Debug.Log("purchasedProductReceipt.Payload: " + purchasedProductReceipt.Payload);
		_purchaseInProgress = false;
		if (!_productDictionary.ContainsKey(purchasedProduct.definition.id))
		{
			throw new UnityException("Cannot find product id '" + purchasedProduct.definition.id + "'.");
		}
		int productIndex = _productDictionary[purchasedProduct.definition.id];

#if UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_OSX
		validPurchase = ValidatePurchase(purchasedProduct.receipt);
#endif

		if(validPurchase){

				Debug.Log("[TUNE PURCHASE] Converting GooglePayload from json...");
				
				GooglePayload payload = GooglePayload.createFromJSON(purchasedProductReceipt.Payload);
				
				GooglePayloadInner payloadInner = GooglePayloadInner.createFromJSON(payload.json);
				
				//let's print all nodes (debug purpose)
				Debug.Log("[TUNE PURCHASE] purchaseState: "         + payloadInner.purchaseState.ToString());
				Debug.Log("[TUNE PURCHASE] orderId: "               + payloadInner.orderId.ToString());
				Debug.Log("[TUNE PURCHASE] purchaseToken: "         + payloadInner.purchaseToken.ToString());
				Debug.Log("[TUNE PURCHASE] productId: "             + payloadInner.productId.ToString());
				Debug.Log("[TUNE PURCHASE] packageName: "           + payloadInner.packageName.ToString());
				
				Debug.Log("[TUNE PURCHASE] localizedPrice: "        + purchasedProduct.metadata.localizedPrice.ToString());
				Debug.Log("[TUNE PURCHASE] localizedPriceString: "  + purchasedProduct.metadata.localizedPriceString.ToString());
				Debug.Log("[TUNE PURCHASE] localizedDescription: "  + purchasedProduct.metadata.localizedDescription.ToString());
				Debug.Log("[TUNE PURCHASE] isoCurrencyCode: "       + purchasedProduct.metadata.isoCurrencyCode.ToString());
				Debug.Log("[TUNE PURCHASE] localizedTitle: "        + purchasedProduct.metadata.localizedTitle.ToString());
				Debug.Log("[TUNE PURCHASE] availableToPurchase: "   + purchasedProduct.availableToPurchase.ToString());
				Debug.Log("[TUNE PURCHASE] definition: "            + purchasedProduct.definition.ToString());
				Debug.Log("[TUNE PURCHASE] hasReceipt: "            + purchasedProduct.hasReceipt.ToString());
				Debug.Log("[TUNE PURCHASE] receipt: "               + purchasedProduct.receipt.ToString());
				Debug.Log("[TUNE PURCHASE] Store: "                 + purchasedProductReceipt.Store.ToString());
				Debug.Log("[TUNE PURCHASE] transactionID: "         + purchasedProduct.transactionID.ToString());
				Debug.Log("[TUNE PURCHASE] id: "                    + purchasedProduct.definition.id.ToString());
				Debug.Log("[TUNE PURCHASE] storeSpecificId: "       + purchasedProduct.definition.storeSpecificId.ToString());
				Debug.Log("[TUNE PURCHASE] json: "                  + payload.json.ToString());
				Debug.Log("[TUNE PURCHASE] signature: "             + payload.signature.ToString());
			
				
				if(_purchaseCompleteCallback != null)
				{
					_purchaseCompleteCallback(true, productIndex);
				}
			}
		else if(_purchaseCompleteCallback != null)
		{
			_purchaseCompleteCallback(false, 0);
		}

		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
		Debug.Log("StoreKitDecorator::OnPurchaseFailed(): " + i + ", " + p);
		_purchaseInProgress = false;
		if (_purchaseCompleteCallback != null)
		{
			_purchaseCompleteCallback(false, 0);
		}
	}

	bool ValidatePurchase(string receipt)
	{
		var validator = new CrossPlatformValidator (GooglePlayTangle.Data (), AppleTangle.Data (), Application.identifier);
		try
		{
			// On Google Play, result has a single product ID.
			// On Apple stores, receipts contain multiple products.
			var result = validator.Validate (receipt);
			
			// For informational purposes, we list the receipt(s)
			Debug.Log("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in result) {
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);
			}
		}
		catch (IAPSecurityException)
		{
			Debug.Log("Invalid receipt, not unlocking content");
			return false;
		}
		
		return true;
	}
}

[Serializable]
public class PurchaseReceipt
{
	public string Store;
	public string TransactionID;
	public string Payload;
	
	public static PurchaseReceipt createFromJSON(string jsonString)
	{
		return JsonUtility.FromJson<PurchaseReceipt>( jsonString );
	}
}

[Serializable]
public class GooglePayload
{
	public string json;
	public string signature;
	
	public static GooglePayload createFromJSON(string jsonString)
	{
		return JsonUtility.FromJson<GooglePayload>( jsonString );
	}
}

[Serializable]
public class GooglePayloadInner
{
	public string orderId;
	public string packageName;
	public string productId;
	public long purchaseTime;
	public PurchaseState purchaseState;
	public string purchaseToken;
	
	public static GooglePayloadInner createFromJSON(string jsonString)
	{
		return JsonUtility.FromJson<GooglePayloadInner>( jsonString );
	}
}
