/*
 * Serializable inventory: a list of item counts keyed by ItemIndex, running totals of consumed
 * paid gems and costume pieces, and the _intToLong flag that InvenInfo uses for a one-time gold
 * migration.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class InvenData
{
    public long _consumedPaidGem;

    public long _consumedCostumePiece;

    public bool _intToLong;

    public List<ItemData> _itemList = new List<ItemData>();

    public InvenData()
    {
    }

    public ItemData GetItemData(ItemIndex itemIndex)
    {
        ItemData itemData = _itemList.Find((ItemData inItemData) => inItemData._itemIndex == itemIndex);
        return itemData;
    }

    /// <summary>
    /// Replaces the entry with the same ItemIndex or appends, so each index appears at most once.
    /// </summary>
    public void AddItem(ItemData itemData)
    {
        int idx = _itemList.FindIndex((ItemData inItemData) => inItemData._itemIndex == itemData._itemIndex);
        if (idx < 0)
        {
            _itemList.Add(itemData);
        }
        else
        {
            _itemList[idx] = itemData;
        }
    }

    public void DeleteItem(ItemData itemData)
    {
        _itemList.Remove(itemData);
    }
}
[Serializable]
public class ItemData
{
    public long _num;

    public ItemIndex _itemIndex;
}
