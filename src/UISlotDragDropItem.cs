/*
 * NGUI drag-and-drop slot that reports to the nearest Popup ancestor. It sends its own slot index
 * when a drag starts and the target's index when dropped on another slot.
 */
using UnityEngine;

public class UISlotDragDropItem : UIDragDropItem
{
    public int slotIdx;

    protected override void Start ()
    {
        base.Start ();
        // Set after base.Start so that this short hold delay takes effect.
        pressAndHoldDelay = 0.05f;
    }

    protected override void OnDragDropStart ()
    {
        base.OnDragDropStart();

        Popup popUp = NGUITools.FindInParents<Popup>(gameObject);
        
        if (popUp != null)
        {
            popUp.OnDragDropStart(slotIdx);
        }
    }

    protected override void OnDragDropRelease (GameObject surface)
    {
        // A drop on nothing, or on a surface without this component, notifies no popup.
        if (surface != null)
        {
            UISlotDragDropItem slotDDItem = surface.GetComponent<UISlotDragDropItem>();
            if (slotDDItem != null)
            {         
                Popup popUp = NGUITools.FindInParents<Popup>(gameObject);
                
                if (popUp != null)
                {
                    popUp.OnDragDropRelease(slotDDItem.slotIdx);
                }
            }          
        }  

        // Base release runs in every case, after the popup has been notified.
        base.OnDragDropRelease(surface);
    }
}
