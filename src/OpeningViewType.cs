/// <summary>
/// Opening view steps; kInvalidType is zero, then the fade steps.
/// </summary>
public enum OpeningViewType
{
    kInvalidType,
    kImgFadein,
    kTextFadein,
    kTextFadeout,
    kFadeOut
}
