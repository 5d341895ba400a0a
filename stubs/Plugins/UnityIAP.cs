// Stand-in for Unity IAP (UnityEngine.Purchasing): initializes at once; a purchase fails as unpaid unless a test sets StandInBilling.pays.
using System.Collections.Generic;
namespace UnityEngine.Purchasing {
	public static class StandInBilling {
		public static bool pays;
	}
	public enum ProductType { Consumable, Subscription }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { }
	public class ProductDefinition {
		public string id { get; internal set; }
	}
	public class Product {
		public ProductDefinition definition { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
	}
	public class ProductCollection {
		internal readonly List<Product> list = new List<Product>();
		public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
	}
	public class PurchaseEventArgs {
		public Product purchasedProduct { get; internal set; }
	}
	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}
	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}
	public interface IExtensionProvider { }
	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}
	public class ConfigurationBuilder {
		internal readonly ProductCollection products = new ProductCollection();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.list.Add(new Product { definition = new ProductDefinition { id = id }, availableToPurchase = true });
			return this;
		}
	}
	public static class UnityPurchasing {
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			var store = new Store { listener = listener, products = builder.products };
			// Calls OnInitialized before returning, unlike Unity IAP, which reports initialization
			// later, once the store answers.
			listener.OnInitialized(store, store);
		}
		class Store : IStoreController, IExtensionProvider {
			internal IStoreListener listener;
			public ProductCollection products { get; internal set; }
			public void InitiatePurchase(Product product) {
				// No store dialog opens here as it does in Unity IAP; a paid purchase gets a new
				// random transaction ID and a receipt in Unity IAP's Store, TransactionID and
				// Payload shape.
				if (!StandInBilling.pays) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				product.transactionID = System.Guid.NewGuid().ToString("N");
				product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}
		}
	}
}
