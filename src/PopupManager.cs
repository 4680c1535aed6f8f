/*
 * Holds the data classes that callers pass into popups and a persistent manager that loads,
 * layers, tracks and tears down popups. ShowPopup loads a prefab by type under the PopupParent
 * transform, picks a panel depth from the open count, calls the popup's Show with OnHandleEvent as
 * its finish callback and records it under an increasing index. When a popup closes through
 * ProcHide, OnHandleEvent lowers the count, removes the entry, runs the caller's callback and
 * destroys the object. The connecting popup is kept out of the index table and reused between
 * shows, and ForceHidePopup closes everything and resets the counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Empty base type; the popups cast it back with as to the subclass they expect, which gives null
/// for any other type.
/// </summary>
public abstract class PopupData
{
}

public class MsgPopupData : PopupData
{
    #region Values
    public string _content;
    public bool _processBattlePause;
    public bool _disableBackBt;
    #endregion
    
    #region Methods
    /// <summary>
    /// Both flags default to false; ShowConnectingPopup sets both to true.
    /// </summary>
    public MsgPopupData(string content, bool processBattlePause = false, bool disableBackBt = false)
    {
        _content = content;
        _processBattlePause = processBattlePause;
        _disableBackBt = disableBackBt;
    }
    #endregion
}

/// <summary>
/// Adds a duration to the message fields that the base constructor sets.
/// </summary>
public class MsgEffectPopupData : MsgPopupData
{
    #region Values
    public float _duration;
    #endregion
    
    #region Methods
    public MsgEffectPopupData(string content, float duration, bool processBattlePause = false, bool disableBackBt = false)
        : base(content, processBattlePause, disableBackBt)
    {
        _duration = duration;
    }
    #endregion
}

public class MsgIconPopupData : PopupData
{
    #region Values
    public string _spName;
    public string _title;
    public string _content;
    #endregion
    
    #region Methods
    /// <summary>
    /// Content comes before the optional title, which stays null when omitted.
    /// </summary>
    public MsgIconPopupData(string spName, string content, string title = null)
    {
        _spName = spName;
        _title = title;
        _content = content;
    }
    #endregion
}

public class CaptIdPopupData : PopupData
{
    #region Values
    public string _captId;
    #endregion
    
    #region Methods
    public CaptIdPopupData(string captId)
    {
        _captId = captId;
    }
    #endregion
}

public class CharacterInfoPopupData : PopupData
{
    #region Values
    public int _charId;
    #endregion
    
    #region Methods
    public CharacterInfoPopupData(int charId)
    {
        _charId = charId;
    }
    #endregion
}

public class CutinCommanderAtkPopupData : PopupData
{
    #region Values
    public int _atkLevel;
    public string _elementId;
    #endregion
    
    #region Methods
    public CutinCommanderAtkPopupData(int atkLevel, string elementId)
    {
        _atkLevel = atkLevel;
        _elementId = elementId;
    }
    #endregion
}

public class DungeonContinueRewardPopupData : PopupData
{
    #region Values
    public int _dungeonContinueId;
    public int _winStep;
    public int _costumeId;
    public int _costumePieceCount;
    #endregion
    
    #region Methods
    public DungeonContinueRewardPopupData(int dungeonContinueId, int winStep, int costumeId, int costumePieceCount)
    {
        _dungeonContinueId = dungeonContinueId;
        _winStep = winStep;
        _costumeId = costumeId;
        _costumePieceCount = costumePieceCount;
    }
    #endregion
}

public class DungeonListPopupData : PopupData
{
    #region Values
    public int _dungeonGroupId;
    #endregion
    
    #region Methods
    public DungeonListPopupData(int dungeonGroupId)
    {
        _dungeonGroupId = dungeonGroupId;
    }
    #endregion
}

public class RewardPopupData : PopupData
{
    #region Values
    public Res.LoaderType _loaderType;
    public int _id;
    public int _charId;
    public string _desc;
    public bool _excludeRelic;
    public bool _autoClose;
    /// <summary>
    /// Starts at ConstHelper.kInvalidValue, and only the second constructor replaces it.
    /// </summary>
    public int _costumeId = ConstHelper.kInvalidValue;
    public int _costumePieceCount;
    #endregion
    
    #region Methods
    public RewardPopupData(Res.LoaderType loaderType, int id, int charId, string desc, bool excludeRelic = false,
        bool autoClose = false)
    {
        _id = id;
        _loaderType = loaderType;
        _charId = charId;
        _desc = desc;
        _excludeRelic = excludeRelic;
        _autoClose = autoClose;
    }

    /// <summary>
    /// Chains to the first constructor with both flags false, then fills the costume fields; the
    /// first constructor leaves _costumeId at its invalid default and the piece count at zero.
    /// </summary>
    public RewardPopupData(Res.LoaderType loaderType, int id, int charId, string desc, int costumeId,
        int costumePieceCount) : this(loaderType, id, charId, desc, false, false)
    {
        _costumeId = costumeId;
        _costumePieceCount = costumePieceCount;
    }
    #endregion
}

public class GradeUpEffectPopupData : PopupData
{
    #region Values
    public int _charId;
    public int _curGrade;
    #endregion
    
    #region Methods
    public GradeUpEffectPopupData(int charId, int curGrade)
    {
        _charId = charId;
        _curGrade = curGrade;
    }
    #endregion
}

public class HelpPopupData : PopupData
{
    #region Values
    public string _helpId;
    #endregion
    
    #region Methods
    public HelpPopupData(string helpId)
    {
        _helpId = helpId;
    }
    #endregion
}

public class EffectPopupData : PopupData
{
    #region Values
    public string _effectId;
    public float _durationSec;
    #endregion
    
    #region Methods
    public EffectPopupData(string effectId, float durationSec)
    {
        _effectId = effectId;
        _durationSec = durationSec;
    }
    #endregion
}

public class EmblemComposePopupData : PopupData
{
    #region Values
    public int _emblemId;
    #endregion
    
    #region Methods
    public EmblemComposePopupData(int emblemId)
    {
        _emblemId = emblemId;
    }
    #endregion
}

public class EmblemSelectCharacterPopupData : PopupData
{
    #region Values
    public int _emblemId;
    #endregion
    
    #region Methods
    public EmblemSelectCharacterPopupData(int emblemId)
    {
        _emblemId = emblemId;
    }
    #endregion
}

public class FormationEditPopupData : PopupData
{
    #region Values
    public int _selectPlacement;
    public BattleType _battleType;
    #endregion
    
    #region Methods
    /// <summary>
    /// selectPlacement is -1 when the caller does not pass one.
    /// </summary>
    public FormationEditPopupData(BattleType battleType, int selectPlacement = -1)
    {
        _selectPlacement = selectPlacement;
        _battleType = battleType;
    }
    #endregion
}

public class TalkPopupData : PopupData
{
    #region Values
    public string _talkId;
    #endregion

    #region Methods
    public TalkPopupData(string talkId)
    {
        _talkId = talkId;
    }
    #endregion
}

public class TutorialPopupData : PopupData
{
    #region Values
    public string _tutorialId;
    #endregion

    #region Methods
    public TutorialPopupData(string tutorialId)
    {
        _tutorialId = tutorialId;
    }
    #endregion
}

public class OnlyIdxPopupData : PopupData
{
    #region Values
    /// <summary>
    /// SpecialDgRewardInfoPopup reads this as the key into the dungeon-continue table.
    /// </summary>
    public int _id;
    #endregion

    #region Methods
    public OnlyIdxPopupData(int id)
    {
        _id = id;
    }
    #endregion
}

public class PopupManager : DontDestroySingleton<PopupManager>
{
    #region Values
    /// <summary>
    /// Counts popups shown and not yet closed, the connecting popup included; it also sets the
    /// depth of the next popup.
    /// </summary>
    private int _curPopupCnt = 0;
    
    /// <summary>
    /// Maps each index returned by ShowPopup to its live popup; the connecting popup is never
    /// stored here.
    /// </summary>
    private Dictionary<int, Popup> _popupIdxTable = new Dictionary<int, Popup>();

    /// <summary>
    /// Next index to hand out; it only grows until Uninit sets it back to zero.
    /// </summary>
    private int _curPopupIdx;
    private Transform _attachTrans;
    private ConnectingPopup _connectingPopup;
    #endregion
    
    #region Methods
    protected override void SingletonAwaked()
    {
        base.SingletonAwaked();
        
        
    }
    
    public void Init()
    {
        
    }

    /// <summary>
    /// Only forgets state: the popups in the table are neither hidden nor destroyed here, which is
    /// why ForceHidePopup closes them first.
    /// </summary>
    public void Uninit()
    {
        _popupIdxTable.Clear();
        _connectingPopup = null;

        _curPopupCnt = 0;
        _curPopupIdx = 0;
    }

    /// <summary>
    /// Looks the caption text up by id and shows it as a plain message popup with both MsgPopupData
    /// flags off.
    /// </summary>
    public int ShowMsgPopup(PopupBtType dialogType, string captId, Action<BtResultType, object> finishCb = null)
    {
        string content = ResourceMgr.GetCapt(captId);
        return ShowPopup(PopupType.MsgPopup, dialogType,
            new MsgPopupData(content),
            finishCb);
    }

    public int ShowPopup(PopupType type, PopupBtType dialogType, PopupData popupData = null,
                        Action<BtResultType, object> finishCb = null)
    {
        // Found on first use and cached; a scene without a PopupParent object makes the .transform
        // access throw.
        if (_attachTrans == null)
        {
            _attachTrans = GameObject.Find("PopupParent").transform;
        }
        
        GameObject popupGo = ResourceMgr.InstantiateGameObj(Resources.Load(GetPopupPath(type)));
        popupGo.transform.parent = _attachTrans;
        popupGo.transform.localPosition = Vector3.zero;
        popupGo.transform.rotation = Quaternion.identity;
	    popupGo.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        Popup popup = popupGo.GetComponent<Popup>();
        popup._popupType = type;

        // Depth is taken before the count is raised, so the first popup over an empty screen gets
        // 100 and the second gets 200.
        int baseDepth = GetCurBaseDepth(type);

        // The count passed to the popup includes the popup itself, so the first popup receives 1.
        ++_curPopupCnt;
        // OnHandleEvent becomes the popup's finish callback, so ProcHide in any popup reports back
        // here; finishCb is the caller's callback and runs from there.
        popup.Show(dialogType, baseDepth, _curPopupIdx, _curPopupCnt, popupData,
            OnHandleEvent, finishCb);

        int retPopupIdx = _curPopupIdx;
        // Regular popups are registered under the current index and the counter moves on; the
        // connecting popup is only kept in its own field and the counter stays where it is.
        if (type != PopupType.ConnectingPopup)
        {
            _popupIdxTable.Add(_curPopupIdx, popup);
            ++_curPopupIdx;
        }
        else
        {
            _connectingPopup = popup as ConnectingPopup;
        }

        return retPopupIdx;
    }

    public int GetCurPopupCnt()
    {
        return _curPopupCnt;
    }
    
    public bool ExistPopup()
    {
        return _popupIdxTable.Count != 0;
    }

    /// <summary>
    /// Asks whether any popup other than the given one is open. With indexes 3 and 4 open,
    /// excluding 4 leaves 1 and returns true; with only 4 open it returns false. The connecting
    /// popup is never counted.
    /// </summary>
    public bool ExistPopup(int excludePopupIdx)
    {
        int existPopupCnt = _popupIdxTable.Count;
        bool existKey = _popupIdxTable.ContainsKey(excludePopupIdx);
        if (existKey)
        {
            --existPopupCnt;
        }

        return existPopupCnt != 0;
    }

    public void ForceHidePopup()
    {
        // Keys are copied out first because each close removes its entry, and changing a
        // Dictionary while enumerating it throws.
        int[] idxArray = new int[_popupIdxTable.Count];

        int idx = 0;
        foreach (var pair in _popupIdxTable)
        {
            idxArray[idx] = pair.Key;
            ++idx;
        }

        for (int i = 0; i < idxArray.Length; ++i)
        {
            ForceHidePopup(idxArray[i]);
        }

        // Uninit also drops the connecting popup reference, so the notice is hidden first, and
        // resets the index counter to zero.
        HideConnectingPopup();
        Uninit();
        Debug.Log("PopupManager ForceHidePopup Complete!");
    }

    /// <summary>
    /// Hides the popup and runs the same close path a button would, with kNone as the result, so
    /// the caller's callback still fires and the object is destroyed. An index that is not in the
    /// table still lowers the open count.
    /// </summary>
    public void ForceHidePopup(int popupIdx)
    {
        Popup popup;
        if (_popupIdxTable.TryGetValue(popupIdx, out popup))
        {
            popup.Hide();
        }

        OnHandleEvent(popupIdx, BtResultType.kNone, null);
    }

    public void ShowConnectingPopup(bool showSubMsg)
    {
        // On the first request ShowPopup creates the popup and fills _connectingPopup through its
        // ConnectingPopup cast, which the call after it needs.
        if (_connectingPopup == null)
        {
            MsgPopupData popupData = new MsgPopupData(
                ResourceMgr.GetCapt("connecting"), true, true);

            ShowPopup(PopupType.ConnectingPopup, PopupBtType.kNoBtn, popupData);

            _connectingPopup.SetActiveSubMsg(showSubMsg);
        }
        else if (!_connectingPopup.gameObject.activeSelf)
        {
            // Hiding only deactivated the object, so a later request reactivates the same instance
            // instead of loading another.
            _connectingPopup.gameObject.SetActive(true);
            _connectingPopup.SetActiveSubMsg(showSubMsg);
        }
        
        Debug.Log("ShowConnectingPopup");
    }

    public void HideConnectingPopup()
    {
        if (_connectingPopup != null)
        {
            // Deactivates without clearing the field or destroying the object, leaving the
            // instance for ShowConnectingPopup to reuse.
            _connectingPopup.Hide();
        }
        
        Debug.Log("HideConnectingPopup");
    }

    private int GetCurBaseDepth(PopupType type)
    {
        if (type == PopupType.ConnectingPopup)
        {
            // A fixed depth keeps the connecting notice above the stacked popups, whose depths
            // grow by 100 per open popup.
            return 100000000;
        }

        return 100 + _curPopupCnt * 100;
    }

    /// <summary>
    /// Reached from Popup.ProcHide after the popup has hidden itself, or from ForceHidePopup. The
    /// count never drops below zero. The caller's close callback runs before the object is
    /// destroyed, so it can still read the popup. An index missing from the table leaves
    /// targetPopup null, and then nothing is destroyed.
    /// </summary>
    private void OnHandleEvent(int popupIdx, BtResultType buttonType, System.Object closeData)
    {
        if (_curPopupCnt > 0)
        {
            --_curPopupCnt;
        }
        
        Popup targetPopup;
        if (_popupIdxTable.TryGetValue(popupIdx, out targetPopup))
        {
            _popupIdxTable.Remove(popupIdx);
            if (targetPopup.CloseFinishCb != null)
            {
                targetPopup.CloseFinishCb(buttonType, closeData);
            }
        }

        if (targetPopup != null)
        {
            ResourceMgr.DestroyGameObj(targetPopup.gameObject);
        }
    }

    /// <summary>
    /// Maps each type to its prefab path under Resources; a type with no case returns null.
    /// </summary>
    private string GetPopupPath(PopupType type)
    {
        string path = null;

        switch (type)
        {
            case PopupType.MsgPopup:
                path = "Prefabs/Ui/Popup/MsgPopup";
                break;
            case PopupType.MsgIconPopup:
                path = "Prefabs/Ui/Popup/MsgIconPopup";
                break;
            case PopupType.MsgTogglePopup:
                path = "Prefabs/Ui/Popup/MsgTogglePopup";
                break;
            case PopupType.MsgTosPopup:
                path = "Prefabs/Ui/Popup/MsgTosPopup";
                break;
            case PopupType.AccountInfoPopup:
                path = "Prefabs/Ui/Popup/AccountInfoPopup";
                break;
            case PopupType.CharacterInfoPopup:
                path = "Prefabs/Ui/Popup/CharacterInfoPopup";
                break;
            case PopupType.ConnectingPopup:
                path = "Prefabs/Ui/Popup/ConnectingPopup";
                break;
            case PopupType.CriticalEnhancePopup:
                path = "Prefabs/Ui/Popup/CriticalEnhancePopup";
                break;
            case PopupType.CutinCommanderAtkPopup:
                path = "Prefabs/Ui/Popup/CutinCommanderAtkPopup";
                break;
            case PopupType.DungeonListPopup:
                path = "Prefabs/Ui/Popup/DungeonListPopup";
                break;
            case PopupType.DungeonBattleListPopup:
                path = "Prefabs/Ui/Popup/DungeonBattleListPopup";
                break;
            case PopupType.DungeonContinueRewardPopup:
                path = "Prefabs/Ui/Popup/DungeonContinueRewardPopup";
                break;
            case PopupType.DungeonRewardPopup:
                path = "Prefabs/Ui/Popup/DungeonRewardPopup";
                break;
            case PopupType.DungeonTeamEditPopup:
                path = "Prefabs/Ui/Popup/DungeonTeamEditPopup";
                break;
            case PopupType.DungeonThreeTeamEditPopup:
                path = "Prefabs/Ui/Popup/DungeonThreeTeamEditPopup";
                break;
            case PopupType.ExploreSelectCharacterPopup:
                path = "Prefabs/Ui/Popup/ExploreSelectCharacterPopup";
                break;
            case PopupType.EmblemComposePopup:
                path = "Prefabs/Ui/Popup/EmblemComposePopup";
                break;
            case PopupType.EmblemSelectCharacterPopup:
                path = "Prefabs/Ui/Popup/EmblemSelectCharacterPopup";
                break;
            case PopupType.FormationEditPopup:
                path = "Prefabs/Ui/Popup/FormationEditPopup";
                break;
            case PopupType.GradeUpEffectPopup:
                path = "Prefabs/Ui/Popup/GradeUpEffectPopup";
                break;
            case PopupType.HelpPopup:
                path = "Prefabs/Ui/Popup/HelpPopup";
                break;
            case PopupType.LanguagePopup:
                path = "Prefabs/Ui/Popup/LanguagePopup";
                break;
            case PopupType.MsgEffectPopup:
                path = "Prefabs/Ui/Popup/MsgEffectPopup";
                break;
            case PopupType.CardEffectPopup:
                path = "Prefabs/Ui/Popup/respf_CardEffectPopup";
                break;
            case PopupType.EffectPopup:
                path = "Prefabs/Ui/Popup/respf_EffectPopup";
                break;
            case PopupType.OptionPopup:
                path = "Prefabs/Ui/Popup/OptionPopup";
                break;
            case PopupType.SpecialDgRewardInfoPopup:
                path = "Prefabs/Ui/Popup/SpecialDgRewardInfoPopup";
                break;
            case PopupType.StageInfoPopup:
                path = "Prefabs/Ui/Popup/StageInfoPopup";
                break;
            case PopupType.StoryPopup:
                path = "Prefabs/Ui/Popup/StoryPopup";
                break;
            case PopupType.TalkPopup:
                path = "Prefabs/Ui/Popup/TalkPopup";
                break;
            case PopupType.TeamEditPopup:
                path = "Prefabs/Ui/Popup/TeamEditPopup";
                break;
            case PopupType.TransmigrationPopup:
                path = "Prefabs/Ui/Popup/TransmigrationPopup";
                break;
            case PopupType.TutorialPopup:
                path = "Prefabs/Ui/Popup/TutorialPopup";
                break;
        }
        
        return path;
    }
    #endregion
}
