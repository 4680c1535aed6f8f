/// <summary>
/// Popup that loads a fixed background image and shows the caption text named by a CaptIdPopupData;
/// OK closes with kOk, while Cancel and the Escape key close with kCancel.
/// </summary>
public class StoryPopup : Popup
{
    #region Values
    public UILabel _titleLb;
    public UILabel _contentLb;
    public UITexture _bgTx;

    private CaptIdPopupData _popupData;
    #endregion
    
    #region Methods
    private void Awake()
    {

    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt,
        PopupData popupData, System.Action<int, BtResultType, object> finishCb, System.Action<BtResultType, object> closeFinishCb)
    {
        // Set before base.Show so SetupDialog can read the caption id; data of another type leaves
        // it null.
        _popupData = popupData as CaptIdPopupData;
        
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        CommonUtil.LoadImg(_bgTx, ConstHelper.kStoryPopupBgPath);
        _contentLb.text = ResourceMgr.GetCapt(_popupData._captId);
    }

    public void OnClickOk()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kOk);
    }

    public void OnClickCancel()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kCancel);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        
        ProcHide(BtResultType.kCancel);
    }
    #endregion
}
