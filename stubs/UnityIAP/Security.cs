// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): CrossPlatformValidator,
// IPurchaseReceipt, IAPSecurityException. The real validator checks the store's signature with the
// app's store keys; those keys are not here (GooglePlayTangle/AppleTangle give empty arrays). This one
// accepts a receipt only when the store stand-in issued it: its transaction is in the store's ledger
// and the receipt's product, package and purchase token are the ledger's. Anything else throws
// IAPSecurityException.
using System;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException()
		{
		}

		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
		string transactionID { get; }

		string productID { get; }

		DateTime purchaseDate { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public GooglePlayReceipt(string productID, string transactionID, string packageName,
			string purchaseToken, DateTime purchaseDate)
		{
			this.productID = productID;
			this.transactionID = transactionID;
			this.packageName = packageName;
			this.purchaseToken = purchaseToken;
			this.purchaseDate = purchaseDate;
		}

		public string productID { get; private set; }

		public string transactionID { get; private set; }

		public string packageName { get; private set; }

		public string purchaseToken { get; private set; }

		public DateTime purchaseDate { get; private set; }
	}

	public class CrossPlatformValidator
	{
		readonly string _appBundleId;

		// The store keys are taken and not used: there is no signature to check (see above).
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			_appBundleId = appBundleId;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (string.IsNullOrEmpty(unityIAPReceipt))
				throw new IAPSecurityException("empty receipt");

			string store, transactionId, orderId, packageName, productId, purchaseToken;
			long purchaseTime;

			try
			{
				using (JsonDocument receipt = JsonDocument.Parse(unityIAPReceipt))
				{
					store = receipt.RootElement.GetProperty("Store").GetString();
					transactionId = receipt.RootElement.GetProperty("TransactionID").GetString();

					if (store != StandInStore.kStoreName)
						throw new IAPSecurityException("store not supported: " + store);

					string payloadText = receipt.RootElement.GetProperty("Payload").GetString();
					using (JsonDocument payload = JsonDocument.Parse(payloadText))
					{
						string dataText = payload.RootElement.GetProperty("json").GetString();
						using (JsonDocument data = JsonDocument.Parse(dataText))
						{
							orderId = data.RootElement.GetProperty("orderId").GetString();
							packageName = data.RootElement.GetProperty("packageName").GetString();
							productId = data.RootElement.GetProperty("productId").GetString();
							purchaseToken = data.RootElement.GetProperty("purchaseToken").GetString();
							purchaseTime = data.RootElement.GetProperty("purchaseTime").GetInt64();
						}
					}
				}
			}
			catch (Exception e) when (e is JsonException || e is InvalidOperationException
				|| e is System.Collections.Generic.KeyNotFoundException || e is FormatException || e is ArgumentNullException)
			{
				throw new IAPSecurityException("invalid receipt data: " + e.Message);
			}

			if (packageName != _appBundleId)
				throw new IAPSecurityException("receipt for another app: " + packageName);

			StandInStore.Transaction tx = StandInStore.FindTransaction(transactionId);
			if (tx == null || orderId != transactionId || tx.storeProductId != productId
				|| tx.packageName != packageName || tx.purchaseToken != purchaseToken)
				throw new IAPSecurityException("receipt not issued by the store: " + transactionId);

			return new IPurchaseReceipt[]
			{
				new GooglePlayReceipt(productId, transactionId, packageName, purchaseToken,
					DateTimeOffset.FromUnixTimeMilliseconds(purchaseTime).UtcDateTime),
			};
		}
	}
}
