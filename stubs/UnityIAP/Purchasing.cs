// Stand-in for Unity IAP (UnityEngine.Purchasing): the configuration types, the product types and
// the listener contract, as the game calls them. The store itself is in StandInStore.cs, the product
// catalog in ProductCatalog.cs, receipt validation in Security.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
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
		Unknown,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}

	public interface IPurchasingModule
	{
	}

	/// <summary>The module of the platform's store; here the store stand-in (StandInStore).</summary>
	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule _instance;

		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			if (_instance == null)
				_instance = new StandardPurchasingModule();

			return _instance;
		}
	}

	/// <summary>Store-specific product ids: store name -> the id the store knows the product by.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				_ids[store] = id;
		}

		internal string SpecificIDForStore(string store, string defaultValue)
		{
			string id;
			return _ids.TryGetValue(store, out id) ? id : defaultValue;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _ids.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }

		public string storeSpecificId { get; private set; }

		public ProductType type { get; private set; }
	}

	public class ConfigurationBuilder
	{
		readonly List<ProductDefinition> _products = new List<ProductDefinition>();

		ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ICollection<ProductDefinition> products
		{
			get { return _products.AsReadOnly(); }
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// A product id added twice keeps its first definition, as the builder's set does.
			if (_products.Exists(p => p.id == id))
				return this;

			string storeSpecificId = storeIDs == null ? id : storeIDs.SpecificIDForStore(StandInStore.kStoreName, id);
			_products.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}
	}

	public class Product
	{
		internal Product(ProductDefinition definition, string receipt, string transactionID)
		{
			this.definition = definition;
			this.receipt = receipt;
			this.transactionID = transactionID;
		}

		public ProductDefinition definition { get; private set; }

		public string receipt { get; internal set; }

		public string transactionID { get; internal set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);

		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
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
		void RestoreTransactions(Action<bool> callback);
	}
}
