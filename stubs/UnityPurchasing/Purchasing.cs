// Stand-in for Unity IAP (UnityEngine.Purchasing): the store the game's PlatformStore talks to. Purchases are billing,
// which this machine does not do: the store lists the products it is asked for, those of its own listing with their
// price, and every purchase answers unpaid (OnPurchaseFailed with PaymentDeclined).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined,
		DuplicateTransaction, Unknown
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }

		public override bool Equals(object obj) => obj is ProductDefinition other && other.id == id;
		public override int GetHashCode() => id.GetHashCode();
	}

	public partial class Product
	{
		public ProductDefinition definition { get; set; }
		public bool availableToPurchase { get; set; }
	}

	public partial class ProductMetadata
	{
		public string localizedPriceString { get; set; } = string.Empty;
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; } = new Product[0];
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
		void ConfirmPendingPurchase(Product product);
		void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() => s_instance;
	}

	public class ConfigurationBuilder
	{
		internal readonly HashSet<ProductDefinition> Products = new HashSet<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
		{
			Products.UnionWith(products);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		private class StoreController : IStoreController, IExtensionProvider
		{
			// The store's own listing: the products it sells (by their store ID), each at its price.
			private static readonly Dictionary<string, ProductMetadata> s_listing = new Dictionary<string, ProductMetadata>
			{
				{ "com.norlafen.venus.rigidpack", new ProductMetadata { isoCurrencyCode = "EUR", localizedPrice = 1.99m, localizedPriceString = "€1.99" } },
			};

			private readonly IStoreListener _listener;

			public StoreController(IStoreListener listener)
			{
				_listener = listener;
			}

			public ProductCollection products { get; } = new ProductCollection();

			public void Add(IEnumerable<ProductDefinition> definitions)
			{
				var added = definitions.Where(d => products.all.All(p => !p.definition.Equals(d)))
					.Select(d => new Product { definition = d, availableToPurchase = true, metadata = s_listing.GetValueOrDefault(d.storeSpecificId) ?? new ProductMetadata() });
				products.all = products.all.Concat(added).ToArray();
			}

			public void InitiatePurchase(Product product) => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);

			public void ConfirmPendingPurchase(Product product) { }

			public void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
			{
				Add(products);
				successCallback();
			}
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new StoreController(listener);
			controller.Add(builder.Products);
			listener.OnInitialized(controller, controller);
		}
	}
}
