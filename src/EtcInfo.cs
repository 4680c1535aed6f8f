/*
 * Holds miscellaneous player settings and progress flags in one serialized EtcData object, loaded
 * from local storage under the "etc" key or replaced wholesale from a cloud string. FirstSetting
 * must run before any other member, since every member reads _etcData and IsShowTutorial also
 * reads the owner's stage data. Display and push switches are stored as "off" flags and exposed
 * inverted, so a freshly created EtcData reads as on if its bool fields default to false. Mute
 * settings are pushed to the sound manager each time they are set, including once at startup.
 */
using System;
using System.Collections.Generic;

public class EtcInfo
{
    private EtcData _etcData;
    private GameInfo _owner;

    public bool gradeUpDispOn
    {
        get
        {
            return !_etcData._gradeUpDispOff;
        }
    }

    public bool defeatDispOn
    {
        get
        {
            return !_etcData._defeatDispOff;
        }
    }

    public bool explorePushOn
    {
        get
        {
            return !_etcData._explorePushOff;
        }
    }

    public List<string> purchaseNonConsumeList
    {
        get
        {
            return _etcData._purchaseNonConsumeList;
        }
    }

    public EtcData etcData
    {
        get
        {
            return _etcData;
        }
    }

    public EtcInfo()
    {
    }

    public void FirstSetting(GameInfo owner)
    {
        _owner = owner;
        LoadDataFromLocal();
        // Must follow the load so the sound manager receives the saved mute values.
        SetBgmMute(etcData._bgmMute);
        SetSeMute(etcData._seMute);
    }

    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("etc", _etcData);
    }

    public void LoadDataFromLocal()
    {
        _etcData = SaveMgr.LoadClassData<EtcData>("etc");
        if (_etcData == null)
        {
            _etcData = new EtcData();
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_etcData);
    }

    /// <summary>
    /// Replaces the whole settings object with the decoded copy without touching the sound manager;
    /// GameInfo.SyncClouadData saves all sections afterwards.
    /// </summary>
    public void SyncClouadData(string cloudData)
    {
        _etcData = PlayerPrefsSerializer.Decode<EtcData>(cloudData);
    }

    /// <summary>
    /// Records a non-consumable purchase once. A repeated id returns before the save, so the list
    /// holds no duplicates and storage is written only for a new id.
    /// </summary>
    public void PurchaseProduct(string id)
    {
        if (_etcData._purchaseNonConsumeList == null)
        {
            _etcData._purchaseNonConsumeList = new List<string>();
        }
        if (_etcData._purchaseNonConsumeList.Contains(id))
        {
            return;
        }
        _etcData._purchaseNonConsumeList.Add(id);
        SaveDataToLocal();
    }

    /// <summary>
    /// True when any recorded purchase id maps, through the shop table, to a product of type
    /// RemoveBanner. A null list means nothing was bought.
    /// </summary>
    public bool BannerOff()
    {
        if (_etcData._purchaseNonConsumeList == null)
        {
            return false;
        }
        int num = _etcData._purchaseNonConsumeList.FindIndex((string id) =>
        {
            return DontDestroySingleton<ResourceMgr>.Instance.shopLoader.GetData(id)._productType == ShopProductType.RemoveBanner;
        });
        return num >= 0;
    }

    /// <summary>
    /// Creates a per-shop record on first use, then stamps the current UTC time on it. The change
    /// stays in memory until the next save.
    /// </summary>
    public void ProcAdv(int shopId)
    {
        if (etcData._shopAdvDataList == null)
        {
            etcData._shopAdvDataList = new List<ShopAdvData>();
        }
        ShopAdvData shopAdvData = etcData.GetShopAdvData(shopId);
        if (shopAdvData == null)
        {
            shopAdvData = new ShopAdvData();
            shopAdvData._shopId = shopId;
            etcData._shopAdvDataList.Add(shopAdvData);
        }
        shopAdvData._receivedTime = CommonUtil.GetUtcNow();
    }

    public bool IsShowTutorial(string tutorialId)
    {
        if (_etcData._playedTutorialList == null)
        {
            _etcData._playedTutorialList = new List<string>();
        }
        // Any transmigration count above zero suppresses every tutorial, whatever the played list
        // holds.
        if (_owner.stageInfo.stageData._transmigrationCnt > 0)
        {
            return false;
        }
        return !_etcData._playedTutorialList.Contains(tutorialId);
    }

    /// <summary>
    /// Expects the played list to have been created by an earlier IsShowTutorial call.
    /// </summary>
    public void EndTutorial(string tutorialId)
    {
        _etcData._playedTutorialList.Add(tutorialId);
    }

    public void SetBgmMute(bool mute)
    {
        etcData._bgmMute = mute;
        DontDestroySingleton<SoundMgr>.Instance.SetBgmMute(mute);
    }

    public void SetSeMute(bool mute)
    {
        etcData._seMute = mute;
        DontDestroySingleton<SoundMgr>.Instance.SetSeMute(mute);
    }
}
