/*
 * Base for pre-game pages owned by PreGameUiCtrl. Init stores the owner and hides the page, and
 * subclasses override the enter, update, leave and type hooks, whose base bodies do nothing.
 */
using UnityEngine;

public class PregamePageUi : MonoBehaviour
{
    public enum PageUiType
    {
        /// <summary>
        /// Returned by the base GetPageUiType, marking a page that does not override it.
        /// </summary>
        kInvalidPageUiType = -1,
        kLoginPageUi,
        kOpeningPageUi,
    }

    protected PreGameUiCtrl _owner;

    public virtual void Init(PreGameUiCtrl owner)
    {
        _owner = owner;
        gameObject.SetActive(false);
    }

    public virtual void EnterPage()
    {

    }

    public virtual void LeavePage()
    {

    }

    public virtual void UpdateCustom()
    {

    }

    public virtual PregamePageUi.PageUiType GetPageUiType()
    {
        return PregamePageUi.PageUiType.kInvalidPageUiType;
    }
}
