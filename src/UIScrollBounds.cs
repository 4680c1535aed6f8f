/*
 * Sizes a UIWidget, adding one if absent, to span every wrap-content item along the scroll axis.
 * This gives the scroll view bounds that cover the full list.
 */
using UnityEngine;

public class UIScrollBounds : MonoBehaviour 
{
    public UIWrapContent wrapContent;
    public UIScrollView scrollView;

    void Start()
    {
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget == null)
            widget = gameObject.AddComponent<UIWidget>();

        int index = 0;
        // Uses minIndex when it is non-zero, otherwise maxIndex. For example, minIndex -9 gives
        // Abs(-9)+1 = 10 items, and with itemSize 100 the widget becomes 1000 long.
        if (wrapContent.minIndex != 0)
        {
            index = wrapContent.minIndex;
        }
        else
        {
            index = wrapContent.maxIndex;
        }

        if (scrollView.movement == UIScrollView.Movement.Vertical)
        {
            widget.height = wrapContent.itemSize * (Mathf.Abs(index) + 1);
            // A top pivot makes the height extend downward from the widget's position.
            widget.pivot = UIWidget.Pivot.Top;
        }
        else if (scrollView.movement == UIScrollView.Movement.Horizontal)
        {
            widget.width = wrapContent.itemSize * (Mathf.Abs(index) + 1);
            widget.pivot = UIWidget.Pivot.Left;
        }

        // The first item is centred on the origin, so the pivot edge sits half an item before it.
        if (scrollView.movement == UIScrollView.Movement.Horizontal)
            transform.localPosition = new Vector3(-wrapContent.itemSize / 2f, 0f, 0f);
        else
            transform.localPosition = new Vector3(0f, wrapContent.itemSize / 2f, 0f);
    }
}
