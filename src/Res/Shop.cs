/*
 * Reads a shop product: active, consumable and package flags, a product type, the item and amount
 * bought, price, costume id and piece value, price type and display strings. The product type
 * string goes through a private converter, while _priceType is kept as the raw string. Each key is
 * read by direct cast, so all of them must be present.
 */
using System.Collections.Generic;

namespace Res
{
    public class Shop : Data
    {
        public bool _active;
        public bool _isConsume;
        public bool _isPackage;

        public ShopProductType _productType;

        public ItemIndex _buyItemIndex;

        public int _buyItemValue;
        public int _price;
        public int _costumeId;
        public int _costumePieceValue;


        public string _priceType;
        public string _nameCaptId;
        public string _descCaptId;
        public string _iconSpName;
        public string _subIconSpName;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _active = (bool)jsonLoad["active"];

            string productTypeStr = (string)jsonLoad["productType"];
            _productType = ConvertProductType(productTypeStr);

            _isConsume = (bool)jsonLoad["isConsume"];
            _isPackage = (bool)jsonLoad["isPackage"];

            // itemIndex
            _buyItemIndex = (ItemIndex)(int)jsonLoad["itemIndex"];
            _buyItemValue = (int)jsonLoad["itemValue"];

            _price = (int)jsonLoad["price"];

            // costumeId
            _costumeId = (int)jsonLoad["costumeId"];

            // costumePieceValue
            _costumePieceValue = (int)jsonLoad["costumePieceValue"];

            _priceType = (string)jsonLoad["priceType"];
            _iconSpName = (string)jsonLoad["iconSpName"];
            _subIconSpName = (string)jsonLoad["subIconSpName"];
            _nameCaptId = (string)jsonLoad["nameCaptId"];
            _descCaptId = (string)jsonLoad["descCaptId"];
        }

        /// <summary>
        /// Recognizes five strings by exact, case-sensitive match; for example, "costumeByDungeon"
        /// maps to CostumeByDungeon. Anything else, including null, returns None.
        /// </summary>
        private ShopProductType ConvertProductType(string typeStr)
        {
            ShopProductType type = ShopProductType.None;
            switch (typeStr)
            {
                case "item":
                    type = ShopProductType.Item;
                    break;

                case "removeBanner":
                    type = ShopProductType.RemoveBanner;
                    break;

                case "gameSpeed":
                    type = ShopProductType.GameSpeed;
                    break;

                case "costumeByDungeon":
                    type = ShopProductType.CostumeByDungeon;
                    break;

                case "emblem":
                    type = ShopProductType.Emblem;
                    break;
            }
            return type;
        }
    }
}
