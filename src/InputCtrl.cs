/*
 * Turns a released Fire1 press into a click on a character. Update ignores presses when there is
 * no active UI camera, when the pointer is over NGUI widgets, or while auto-touch is on, and
 * ProcRaycastHit2D casts from the main camera.
 */
using UnityEngine;

public class InputCtrl : MonoBehaviour
{
    public void Init()
    {
    }

    public void Uninit()
    {
        UnregisterEventListener();
    }

    void UnregisterEventListener()
    {
    }

    void Update()
    {
        if (UICamera.currentCamera == null)
        {
            return;
        }

        // Any hovered NGUI object other than the root means the press belongs to the UI.
        if (UICamera.hoveredObject != null)
        {
            if (UICamera.hoveredObject.name != "UI Root")
            {
                return;
            }
        }

        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.autoTouch == true)
        {
            return;
        }

        if(Input.GetButtonUp("Fire1"))
        {
            ProcRaycastHit2D();
        }
    }

    void ProcRaycastHit2D()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
       
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
        if (hit.collider != null)
        {
            string tag = hit.transform.tag;
            // Only the "Character" tag is handled. Such objects must carry a Character component,
            // which receives the screen-space mouse position.
            switch (tag)
            {
                case "Character":
                    {
                        Character character = hit.transform.gameObject.GetComponent<Character>();
                        character.OnClick(Input.mousePosition);
                    }
                    break;
            }
        }
    }

    void HandleEventType(EventMsg evtMsg)
    {
    }
}
