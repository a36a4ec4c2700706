// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service with no store behind it.
// Initialize answers at once with the products the game registered. Every purchase answers unpaid
// (the listener's OnPurchaseFailed); nothing is ever granted here. Only test code may make a
// purchase go through, as a paying store would: listener.ProcessPurchase(new PurchaseEventArgs(product)).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { ProductUnavailable, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; internal set; }
		public string localizedPriceString { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool availableToPurchase { get; }
		public string receipt => null; // no store receipt: nothing was paid here

		// Public so test code can hand a product to the listener's ProcessPurchase.
		public Product(string id, ProductType type)
		{
			definition = new ProductDefinition { id = id, storeSpecificId = id, type = type };
			metadata = new ProductMetadata { localizedTitle = id, localizedPriceString = "$0.99", isoCurrencyCode = "USD", localizedPrice = 0.99m };
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; }
		internal ProductCollection(Product[] products) { all = products; }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> Products = new List<Product>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			Products.Add(new Product(id, type));
			return this;
		}
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, builder.Products.ToArray());
			listener.OnInitialized(store, store);
		}

		// The store: lists the products, answers every purchase unpaid and has nothing to restore.
		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener _listener;
			public ProductCollection products { get; }
			public Store(IStoreListener listener, Product[] all) { _listener = listener; products = new ProductCollection(all); }
			public void InitiatePurchase(Product product) => _listener.OnPurchaseFailed(product, PurchaseFailureReason.Unknown);
			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
			public void RestoreTransactions(Action<bool> callback) => callback(false);
		}
	}
}
