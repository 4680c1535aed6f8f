/*
 * A label effect that follows its owner's exact position, with no height offset or camera
 * conversion, and shows the value formatted with ConstHelper.kPlusValue.
 */
using UnityEngine;

public class GoldLabelEffect : LabelEffect 
{
    override protected void OnAwake ()
    {
        // Stays hidden until the first OnUpdate, which SetEffect runs at once.
        NGUITools.SetActiveSelf(_damageLabel.gameObject, false);
    }

    override protected void OnUpdate ()
    {
        _transform.position = _ownerTf.position;

        if(!_damageLabel.gameObject.activeSelf)
            NGUITools.SetActiveSelf(_damageLabel.gameObject, true);
    }

    override protected void SetLabel (string value)
    {
        _damageLabel.text = string.Format(ConstHelper.kPlusValue, value);
    }
}
