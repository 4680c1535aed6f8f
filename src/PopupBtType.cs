/// <summary>
/// Popup button layouts; kOk is zero, the default layout value.
/// </summary>
public enum PopupBtType
{
    kOk,
    kOkCancel,
    kNoBtn
}
