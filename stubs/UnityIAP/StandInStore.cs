// Stand-in for Unity IAP's store side (UnityEngine.Purchasing.UnityPurchasing, the IStoreController
// and IExtensionProvider it hands out) and for the platform store behind it (Google Play): it keeps
// the store's ledger of transactions. Every answer comes on a later frame, never inside the call.
// - UnityPurchasing.Initialize reports OnInitialized with the builder's products (owned
//   non-consumables carry their receipt), or OnInitializeFailed(NoProductsAvailable) for none, or
//   OnInitializeFailed(PurchasingUnavailable) when a test's own call turned billing off on the device.
// - InitiatePurchase answers OnPurchaseFailed(UserCancelled) - the player did not pay - unless a
//   test's own call marked that product paid (StandInStore.MarkPaid). A paid purchase issues a
//   transaction and a receipt, and calls ProcessPurchase; Complete completes the transaction.
//   Buying an owned non-consumable answers DuplicateTransaction, as Google Play does.
// - Test-only cases of a real device: a purchase paid while the game never processed it (it closed
//   during the store's dialog) is delivered at the next initialization (MarkPaidUnprocessed); a
//   tampered billing app answers a purchase unpaid with a receipt no store issued (StandInTampered).
// - The receipt validator (Security.cs) and the game server stand-in (UnityWeb) check receipts and
//   transactions against this ledger.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var definitions = new List<ProductDefinition>(builder.products);
			Debug.Log("UnityIAP: initializing with " + definitions.Count + " products");

			Engine.Later(() =>
			{
				if (StandInStore.StandInBillingUnavailable)
				{
					Debug.Log("UnityIAP: initialization failed: billing is unavailable on this device");
					listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
					return;
				}

				if (definitions.Count == 0)
				{
					Debug.Log("UnityIAP: initialization failed: no products available");
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}

				var controller = new StandInStore.StoreController(listener, definitions);
				Debug.Log("UnityIAP: initialized");
				listener.OnInitialized(controller, new StandInStore.ExtensionProvider(controller));

				StandInStore.IssueUnprocessed(definitions);

				// Purchases the game left pending are delivered again, as the store does at start.
				foreach (StandInStore.Transaction tx in StandInStore.PendingTransactions())
				{
					Product product = controller.Find(tx.productId);
					if (product != null)
						controller.Deliver(product, tx);
				}
			});
		}
	}

	/// <summary>
	/// The store's ledger. The only public member for tests is MarkPaid (and Reset); the rest is
	/// what the validator and the server stand-in ask.
	/// </summary>
	public static class StandInStore
	{
		public const string kStoreName = "GooglePlay";

		internal class Transaction
		{
			public string transactionId;
			public string productId;       // the game's product id (the catalog id)
			public string storeProductId;  // the id the store knows the product by
			public ProductType type;
			public string packageName;
			public string purchaseToken;
			public long purchaseTime;      // Unix milliseconds
			public string receipt;
			public bool completed;
		}

		static readonly Dictionary<string, int> _paid = new Dictionary<string, int>();
		static readonly Dictionary<string, Transaction> _transactions = new Dictionary<string, Transaction>();
		static readonly Dictionary<string, Transaction> _owned = new Dictionary<string, Transaction>();
		static readonly List<string> _paidUnprocessed = new List<string>();
		static readonly System.Random _random = new System.Random();
		static int _transactionCount;

		/// <summary>
		/// Test-only: the player pays for the next purchase of this product (the game's product id,
		/// the shop key). One call pays for one purchase.
		/// </summary>
		public static void MarkPaid(string productId)
		{
			int count;
			_paid.TryGetValue(productId, out count);
			_paid[productId] = count + 1;
		}

		/// <summary>
		/// Test-only: the player paid for one purchase of this product (the shop key) at the store,
		/// and the game never processed it (it closed during the store's dialog). The store holds the
		/// paid transaction and delivers it at the next initialization.
		/// </summary>
		public static void MarkPaidUnprocessed(string productId)
		{
			_paidUnprocessed.Add(productId);
		}

		/// <summary>Test-only: billing is off on this device; initialization fails.</summary>
		public static bool StandInBillingUnavailable;

		/// <summary>
		/// Test-only: the device's billing app is tampered with: a purchase comes back as bought,
		/// unpaid, with a receipt that no store issued (it is not in the ledger).
		/// </summary>
		public static bool StandInTampered;

		/// <summary>Test-only: forgets payments, transactions and owned products (a fresh store account).</summary>
		public static void Reset()
		{
			_paid.Clear();
			_transactions.Clear();
			_owned.Clear();
			_paidUnprocessed.Clear();
			_transactionCount = 0;
			StandInBillingUnavailable = false;
			StandInTampered = false;
		}

		internal static void IssueUnprocessed(List<ProductDefinition> definitions)
		{
			foreach (string productId in _paidUnprocessed)
			{
				ProductDefinition definition = definitions.Find(d => d.id == productId);
				if (definition != null)
					Issue(definition);
			}
			_paidUnprocessed.Clear();
		}

		internal static Transaction FindTransaction(string transactionId)
		{
			Transaction tx;
			return transactionId != null && _transactions.TryGetValue(transactionId, out tx) ? tx : null;
		}

		/// <summary>Whether the store completed this transaction, for this store product id.</summary>
		internal static bool IsCompleted(string transactionId, string storeProductId)
		{
			Transaction tx = FindTransaction(transactionId);
			return tx != null && tx.completed && tx.storeProductId == storeProductId;
		}

		internal static IEnumerable<Transaction> PendingTransactions()
		{
			var pending = new List<Transaction>();
			foreach (Transaction tx in _transactions.Values)
				if (!tx.completed)
					pending.Add(tx);
			return pending;
		}

		static bool TakePayment(string productId)
		{
			int count;
			if (!_paid.TryGetValue(productId, out count) || count <= 0)
				return false;

			_paid[productId] = count - 1;
			return true;
		}

		static Transaction Issue(ProductDefinition definition, bool forged = false)
		{
			_transactionCount++;

			var tx = new Transaction();
			tx.transactionId = string.Format("GPA.{0:D4}-{1:D4}-{2:D4}-{3:D5}",
				_random.Next(10000), _random.Next(10000), _random.Next(10000), _transactionCount);
			tx.productId = definition.id;
			tx.storeProductId = definition.storeSpecificId;
			tx.type = definition.type;
			tx.packageName = Application.identifier;
			tx.purchaseToken = Guid.NewGuid().ToString("N");
			tx.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

			// Unity IAP's receipt: { Store, TransactionID, Payload }; Google Play's payload carries
			// the purchase data. It is not signed: the validator stand-in checks it against this ledger.
			var purchaseData = new Dictionary<string, object>
			{
				{ "orderId", tx.transactionId },
				{ "packageName", tx.packageName },
				{ "productId", tx.storeProductId },
				{ "purchaseTime", tx.purchaseTime },
				{ "purchaseState", 0 },
				{ "purchaseToken", tx.purchaseToken },
			};
			var payload = new Dictionary<string, object>
			{
				{ "json", JsonSerializer.Serialize(purchaseData) },
				{ "signature", string.Empty },
			};
			var receipt = new Dictionary<string, object>
			{
				{ "Store", kStoreName },
				{ "TransactionID", tx.transactionId },
				{ "Payload", JsonSerializer.Serialize(payload) },
			};
			tx.receipt = JsonSerializer.Serialize(receipt);

			if (!forged)
				_transactions.Add(tx.transactionId, tx);
			return tx;
		}

		internal class StoreController : IStoreController
		{
			readonly IStoreListener _listener;
			readonly List<Product> _products = new List<Product>();
			bool _purchasing;

			public StoreController(IStoreListener listener, List<ProductDefinition> definitions)
			{
				_listener = listener;

				foreach (ProductDefinition definition in definitions)
				{
					Transaction owned;
					_owned.TryGetValue(definition.id, out owned);
					_products.Add(owned == null ? new Product(definition, null, null)
						: new Product(definition, owned.receipt, owned.transactionId));
				}
			}

			public Product Find(string productId)
			{
				return _products.Find(p => p.definition.id == productId);
			}

			public void InitiatePurchase(string productId)
			{
				Product product = Find(productId);

				if (product == null)
				{
					Debug.Log("UnityIAP: InitiatePurchase: unknown product " + productId);
					var unknown = new Product(new ProductDefinition(productId, productId, ProductType.Consumable), null, null);
					Engine.Later(() => _listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable));
					return;
				}

				if (_purchasing)
				{
					Debug.Log("UnityIAP: InitiatePurchase " + productId + ": a purchase is already in progress");
					Engine.Later(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
					return;
				}

				_purchasing = true;
				Debug.Log("UnityIAP: InitiatePurchase " + productId + " (" + product.definition.storeSpecificId + ")");

				// The store's purchase dialog is open for a moment of game time.
				Engine.Later(() =>
				{
					_purchasing = false;

					Transaction owned;
					if (product.definition.type != ProductType.Consumable && _owned.TryGetValue(productId, out owned))
					{
						product.receipt = owned.receipt;
						product.transactionID = owned.transactionId;
						Debug.Log("UnityIAP: " + productId + " is already owned (" + owned.transactionId + ")");
						_listener.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction);
						return;
					}

					bool paid = TakePayment(productId);
					if (!paid && StandInTampered)
					{
						Transaction forged = Issue(product.definition, true);
						product.receipt = forged.receipt;
						product.transactionID = forged.transactionId;
						Debug.Log("UnityIAP: " + productId + " 'bought' by a tampered billing app, receipt " + forged.transactionId);
						_listener.ProcessPurchase(new PurchaseEventArgs(product));
						return;
					}

					if (!paid)
					{
						Debug.Log("UnityIAP: purchase of " + productId + " not paid: the player cancelled");
						_listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
						return;
					}

					Transaction tx = Issue(product.definition);
					Debug.Log("UnityIAP: " + productId + " paid, transaction " + tx.transactionId);
					Deliver(product, tx);
				}, 1f);
			}

			/// <summary>Hands a paid transaction to the game; Complete completes it.</summary>
			public void Deliver(Product product, Transaction tx)
			{
				product.receipt = tx.receipt;
				product.transactionID = tx.transactionId;

				PurchaseProcessingResult result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
				Debug.Log("UnityIAP: ProcessPurchase " + tx.productId + " " + tx.transactionId + " -> " + result);

				if (result != PurchaseProcessingResult.Complete)
					return;

				tx.completed = true;
				if (tx.type != ProductType.Consumable)
					_owned[tx.productId] = tx;
			}

			/// <summary>Hands the owned non-consumables to the game again (restore).</summary>
			public void Restore(Action<bool> callback)
			{
				Engine.Later(() =>
				{
					foreach (Product product in _products)
					{
						Transaction owned;
						if (_owned.TryGetValue(product.definition.id, out owned))
						{
							product.receipt = owned.receipt;
							product.transactionID = owned.transactionId;
							Debug.Log("UnityIAP: restoring " + owned.productId + " " + owned.transactionId);
							_listener.ProcessPurchase(new PurchaseEventArgs(product));
						}
					}

					Debug.Log("UnityIAP: restore finished");
					if (callback != null)
						callback(true);
				});
			}
		}

		internal class ExtensionProvider : IExtensionProvider, IAppleExtensions
		{
			readonly StoreController _controller;

			public ExtensionProvider(StoreController controller)
			{
				_controller = controller;
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				if (this is T)
					return (T)(object)this;

				throw new ArgumentException("UnityIAP: no extension " + typeof(T).Name + " for store " + kStoreName);
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				Debug.Log("UnityIAP: RestoreTransactions");
				_controller.Restore(callback);
			}
		}
	}
}
