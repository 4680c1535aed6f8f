/*
 * Base behaviour for NGUI popups that the manager creates and drives. Show stores the depth, index
 * and two callbacks, then SetupDialog layers the child panels and activates the object; on first
 * creation SetupDialog waits for Start instead. Subclasses close through ProcHide, which hides the
 * object and reports the index and result through the manager's callback, and releasing Escape
 * calls OnClickBackBt.
 */
using System;
using UnityEngine;

public class Popup : MonoBehaviour
{
    #region Values
    public UIPanel _mainPanel;
    
    public PopupType _popupType { get; set; }

    protected int _popupIdx;
    protected int _myPopupCnt;
    /// <summary>
    /// Overwritten by every Show call before SetupDialog reads it.
    /// </summary>
    protected int _baseDepth = 120;

    protected Action<int, BtResultType, object> _managerFinishCb;
    /// <summary>
    /// Never invoked here; the manager reads it through CloseFinishCb once this popup reports its
    /// close.
    /// </summary>
    private Action<BtResultType, object> _popupCloseFinishCb;
    
    public Action<BtResultType, object> CloseFinishCb
    {
        get { return _popupCloseFinishCb; }
    }

    protected PopupBtType _dialogType;
    private bool _isInitialized;
    #endregion
    
    #region Methods
    private void Start()
    {
        SetupDialog();

        _isInitialized = true;
    }

    public virtual void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData,
        Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb)
    {
        _dialogType = dialogType;
        _baseDepth = baseDepth;
        _popupIdx = popupIdx;
        _myPopupCnt = myPopupCnt;

        _managerFinishCb = finishCb;
        _popupCloseFinishCb = closeFinishCb;
        // A newly instantiated popup gets Show before Start runs, so its setup is left to Start; a
        // popup already started is set up at once.
        if (_isInitialized)
        {
            SetupDialog();
        }

        RegisterEventListener();
    }

    protected virtual void SetupDialog()
    {
        _mainPanel.depth = _baseDepth;
        var panelList = GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < panelList.Length; i++)
        {
            // GetComponentsInChildren includes this object's own panels, so the main panel is
            // skipped by name; with base 200 it stays at 200 and every other panel gets 201.
            if (_mainPanel.name == panelList[i].name)
            {
                continue;
            }

            panelList[i].depth = _baseDepth + 1;
        }
        
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        UnregisterEventListener();
        gameObject.SetActive(false);
    }

    protected virtual void UpdatePopup()
    {

    }

    protected virtual void OnClickBackBt()
    {

    }
    
    protected virtual void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickBackBt();
        }
    }

    /// <summary>
    /// Hides before notifying, because the manager's callback destroys this object.
    /// </summary>
    protected virtual void ProcHide(BtResultType btResultType, object closeData = null)
    {
        Hide();

        if (_managerFinishCb != null)
        {
            _managerFinishCb(_popupIdx, btResultType, closeData);
        }
    }

    public virtual void OnSelectItem(GameObject go)
    {
    }

    public virtual void OnSelectItem(int id)
    {
    }

    protected virtual void RegisterEventListener()
    {
    }

    protected virtual void UnregisterEventListener()
    {
    }

    public virtual void OnDragDropStart(int slotIdx)
    {
    }

    public virtual void OnDragDropRelease(int slotIdx)
    {
    }
    #endregion
}
