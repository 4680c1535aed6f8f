/*
 * Owns one AccountData record. It loads the record from local save under the "accountData" key,
 * writes it back, and replaces it wholesale with a copy decoded from cloud text. FirstSetting must
 * run before the properties are read, because they dereference the loaded record. CreateUserId
 * overwrites the id, the guest flag and the ord list, then persists at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccountInfo
{
    AccountData _accountData;

    #region FirstSetting
    public AccountInfo()
    {
    }

    public void FirstSetting(GameInfo owner)
    {
        LoadDataFromLocal();
    }
    #endregion

    #region Manage
    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("accountData", _accountData);
    }

    public void LoadDataFromLocal()
    {
        _accountData = SaveMgr.LoadClassData<AccountData>("accountData");
        // A missing save yields a fresh default record that is written at once, so the next load
        // finds it.
        if (_accountData == null)
        {
            _accountData = new AccountData();
            SaveDataToLocal();
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_accountData);
    }

    public void SyncClouadData(string cloudData)
    {
        // Replaces the whole record without saving locally; persisting is left to a separate
        // SaveDataToLocal call.
        _accountData = PlayerPrefsSerializer.Decode<AccountData>(cloudData);
    }

    public void CreateUserId(bool isGuest)
    {
        // Takes the first ten characters of the device identifier and appends a fixed suffix;
        // Substring throws if the identifier is shorter than ten.
        string newUserId = SystemInfo.deviceUniqueIdentifier.Substring(0, 10) + "Player";
        _accountData._userId = newUserId;
        _accountData._isGuest = isGuest;
        _accountData._ordUserIds = new List<string>();
        SaveDataToLocal();
    }
    #endregion

    #region Property
    public bool isGuest { get { return accountData._isGuest; } }
    public string userId { get { return accountData._userId; } }
    public AccountData accountData { get { return _accountData; } }
    #endregion
}
