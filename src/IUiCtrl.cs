/*
 * Base for UI controllers. Init marks the controller inited and registers listeners through
 * RegisterEvent; Uninit unregisters them. Subclasses fill in the empty hooks.
 */
using UnityEngine;

/// <summary>
/// UI 컨트롤러 베이스
/// </summary>
public class IUiCtrl : MonoBehaviour
{
    private bool _inited = false;

    virtual protected void RegisterEvent()
    {

    }

    virtual protected void UnregisterEvent()
    {

    }

    virtual protected void Start()
    {

    }

    virtual public void Init()
    {
        _inited = true;

        RegisterEvent();
    }

    virtual public void Uninit()
    {
        UnregisterEvent();
    }

    virtual public void OnClickBackBt()
    {

    }
}
