// Stand-in for Unity IAP's product catalog (UnityEngine.Purchasing.ProductCatalog,
// ProductCatalogItem, StoreID): LoadDefaultCatalog reads the catalog file Resources/IAPProductCatalog.json:
//   { "products": [ { "id": "...", "type": "Consumable" | "NonConsumable" (or the enum's number),
//                     "storeIDs": [ { "store": "GooglePlay", "id": "..." } ] } ] }
// No file gives an empty catalog.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public class StoreID
	{
		public StoreID(string store, string id)
		{
			this.store = store;
			this.id = id;
		}

		public string store { get; private set; }

		public string id { get; private set; }
	}

	public class ProductCatalogItem
	{
		public string id;

		public ProductType type;

		internal readonly List<StoreID> storeIDs = new List<StoreID>();

		public ICollection<StoreID> allStoreIDs
		{
			get { return storeIDs.AsReadOnly(); }
		}
	}

	public class ProductCatalog
	{
		const string kCatalogPath = "IAPProductCatalog";

		readonly List<ProductCatalogItem> _products = new List<ProductCatalogItem>();

		public ICollection<ProductCatalogItem> allProducts
		{
			get { return _products.AsReadOnly(); }
		}

		public static ProductCatalog LoadDefaultCatalog()
		{
			var catalog = new ProductCatalog();

			TextAsset asset = Resources.Load<TextAsset>(kCatalogPath);
			if (asset == null)
			{
				Debug.Log("UnityIAP: no product catalog Resources/" + kCatalogPath + ".json; the catalog is empty");
				return catalog;
			}

			using (JsonDocument doc = JsonDocument.Parse(asset.text))
			{
				JsonElement products;
				if (!doc.RootElement.TryGetProperty("products", out products))
					return catalog;

				foreach (JsonElement p in products.EnumerateArray())
				{
					var item = new ProductCatalogItem();
					item.id = p.GetProperty("id").GetString();

					JsonElement type;
					if (p.TryGetProperty("type", out type))
						item.type = type.ValueKind == JsonValueKind.Number ? (ProductType)type.GetInt32()
							: (ProductType)Enum.Parse(typeof(ProductType), type.GetString());

					JsonElement storeIDs;
					if (p.TryGetProperty("storeIDs", out storeIDs))
						foreach (JsonElement s in storeIDs.EnumerateArray())
							item.storeIDs.Add(new StoreID(s.GetProperty("store").GetString(), s.GetProperty("id").GetString()));

					catalog._products.Add(item);
				}
			}

			return catalog;
		}
	}
}
