/// <summary>
/// Button results: kNone is zero, then kOk and kCancel.
/// </summary>
public enum BtResultType
{
    kNone,
    kOk,
    kCancel
}
