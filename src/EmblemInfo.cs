/*
 * Manages the player's emblem stock, kept in an EmblemStorageData that is persisted locally under
 * the "emblem" key or replaced from cloud text. Buying spends each listed cost item and adds one
 * emblem. Composing consumes two copies of one emblem to add one of the emblem named by its
 * resource's _nextIdx. Equipping and unequipping move one unit out of, or back into, the count.
 * None of these methods saves, so SaveDataToLocal has to be called separately.
 */
using UnityEngine;

public class EmblemInfo
{
    EmblemStorageData _data;
    GameInfo _owner;

    #region FirstSetting
    public EmblemInfo()
    {
    }

    public void FirstSetting(GameInfo owner)
    {
        _owner = owner;
        
        LoadDataFromLocal();
    }
    #endregion

    #region Manage
    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("emblem", _data);
    }

    public void LoadDataFromLocal()
    {
        _data = SaveMgr.LoadClassData<EmblemStorageData>("emblem");
        if (_data == null)
        {
            _data = new EmblemStorageData();
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_data);
    }

    public void SyncClouadData(string cloudData)
    {
        _data = PlayerPrefsSerializer.Decode<EmblemStorageData>(cloudData);
    }
    #endregion

    #region Access Value
    public void AddEmblem(int emblemId, int count)
    {
        EmblemData emblemData = GetEmblemData(emblemId);
        if (emblemData == null)
        {
            InstantiateEmblem(emblemId, count);
        }
        else
        {
            // The stored object is changed in place; handing it back to storage replaces the same
            // entry by id.
            emblemData._cnt = emblemData._cnt + count;
            storageData.AddEmblem(emblemData);
        }
    }

    void InstantiateEmblem(int emblemId, int count)
    {
        EmblemData data = new EmblemData();
        data._emblemId = emblemId;
        data._cnt = count;
        storageData.AddEmblem(data);
    }
    #endregion

    #region EmblemData
    public EmblemData GetEmblemData(int emblemId)
    {
        return storageData.GetEmblemData(emblemId);
    }

    public void BuyEmblem(int emblemId)
    {
        Res.Emblem emblemData = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(emblemId);
        // Cost item indices and counts are parallel lists read at the same index.
        int count = emblemData._buyItemIndies.Count;
        for (int i = 0; i < count; ++i)
        {
            _owner.invenInfo.UseItem(emblemData._buyItemIndies[i], emblemData._buyItemCounts[i]);
        }

        AddEmblem(emblemId, 1);
    }

    public void ComposeEmblem(int sourceEmblemId)
    {
        EmblemData emblemData = GetEmblemData(sourceEmblemId);
        // At least two copies are required; with fewer, nothing happens.
        if (emblemData._cnt < 2)
        {
            return;
        }

        Res.Emblem emblemData1 = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(sourceEmblemId);
        Res.Emblem emblemData2 = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(emblemData1._nextIdx);
        // The product is keyed by the next emblem's _resIdx, and the source count drops by two
        // afterwards.
        AddEmblem(emblemData2._resIdx, 1);
        emblemData._cnt -= 2;
    }

    public void EquipEmblem(int emblemId)
    {
        EmblemData emblemData = GetEmblemData(emblemId);
        // Equipping takes one unit out of stock, so the entry must already exist.
        emblemData._cnt--;
    }

    public void UnequipEmblem(int emblemId)
    {
        EmblemData emblemData = GetEmblemData(emblemId);
        emblemData._cnt++;
    }
    #endregion

    #region Property
    public EmblemStorageData storageData { get { return _data; } }
    #endregion
}
