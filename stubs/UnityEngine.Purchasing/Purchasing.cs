// Stand-in for Unity IAP (billing, headless): Initialize succeeds with the products added; every
// purchase fails as unpaid (PaymentDeclined) unless a test called UnityPurchasing.TestAllowNextPurchase,
// then the purchase is processed with a Google Play style receipt.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RegisterPurchaseDeferredListener(Action<Product> callback);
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

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The purchasing modules are ignored here, while Unity IAP builds its store from them.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			storeSpecificId = id;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; internal set; }
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata
			{
				localizedPriceString = "0",
				localizedTitle = definition.id,
				localizedDescription = string.Empty,
				isoCurrencyCode = "USD"
			};
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true here, whatever the product. In Unity IAP this reflects what the store
		/// reported.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public bool hasReceipt { get { return receipt != null; } }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product[] all { get; private set; }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	public static class UnityPurchasing
	{
		static bool s_AllowNext;
		static int s_Transactions;

		// The next InitiatePurchase succeeds (once).
		public static void TestAllowNextPurchase()
		{
			s_AllowNext = true;
		}

		static UnityPurchasing()
		{
			StandIn.OnReset.Add(() => s_AllowNext = false);
		}

		/// <summary>
		/// Calls OnInitialized before returning and never calls OnInitializeFailed. Unity IAP
		/// answers later, after the store replies.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = builder.products.ConvertAll(d => new Product(d)).ToArray();
			listener.OnInitialized(new Store(listener, new ProductCollection(products)), new Store(listener, null));
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener m_Listener;

			public Store(IStoreListener listener, ProductCollection products)
			{
				m_Listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			/// <summary>
			/// The callback is dropped here. Unity IAP calls it when an Apple purchase is deferred,
			/// as with Ask to Buy.
			/// </summary>
			public void RegisterPurchaseDeferredListener(Action<Product> callback)
			{
			}

			public void InitiatePurchase(Product product)
			{
				if (!s_AllowNext)
				{
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				s_AllowNext = false;
				product.transactionID = "standin-" + (++s_Transactions);
				product.receipt = Receipt(product);
				// The listener's result is ignored, so Pending acts like Complete. In Unity IAP a
				// pending purchase stays open until ConfirmPendingPurchase.
				m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			static string Receipt(Product product)
			{
				string json = JsonConvert.SerializeObject(new Dictionary<string, object>
				{
					{ "orderId", product.transactionID },
					{ "packageName", Application.identifier ?? string.Empty },
					{ "productId", product.definition.id },
					{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
					{ "purchaseState", 0 },
					{ "purchaseToken", product.transactionID }
				});
				string payload = JsonConvert.SerializeObject(new Dictionary<string, object> { { "json", json }, { "signature", string.Empty } });
				return JsonConvert.SerializeObject(new Dictionary<string, object>
				{
					{ "Store", "GooglePlay" },
					{ "TransactionID", product.transactionID },
					{ "Payload", payload }
				});
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public enum PurchaseState
	{
		Purchased,
		Cancelled,
		Refunded
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class IAPSecurityException : Exception
	{
	}

	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	// No store keys here: every receipt is refused.
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException();
		}
	}
}
