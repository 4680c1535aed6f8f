/*
 * Pools label effects by prefab name. ShowLabelEffect reuses the first free instance for that
 * name, or instantiates the prefab from ConstHelper.kUiPfPath, then starts it on an owner.
 * ReleaseEffect returns it to the list. Init must run first and needs a GameUiCtrl, whose gold
 * icon becomes the default owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class LabelEffectMgr
{
    Dictionary<string, List<LabelEffect>> _freeLabelEffecTbl = new Dictionary<string, List<LabelEffect>>();
    Transform _targetPosTf;

    public void Init(IUiCtrl uiCtrl)
    {
        // Clearing drops every pooled instance from tracking.
        _freeLabelEffecTbl.Clear();
        GameUiCtrl gameUiCtrl = uiCtrl as GameUiCtrl;
        _targetPosTf = gameUiCtrl._goldIconSp.transform;
    }

    public void ShowLabelEffect (string prefabName, string value, Transform ownerTf)
    {
        if (!_freeLabelEffecTbl.ContainsKey(prefabName))
        {
            _freeLabelEffecTbl.Add(prefabName, new List<LabelEffect>());
        }

        List<LabelEffect> freeLabelEffecTbl = _freeLabelEffecTbl[prefabName];

        LabelEffect labelEffect = null;

        if (freeLabelEffecTbl.Count > 0)
        {
            labelEffect = freeLabelEffecTbl[0];
            freeLabelEffecTbl.RemoveAt(0);
        }
        else
        {
            GameObject prefabGameObj = ResourceMgr.InstantiateGameObj(string.Format(ConstHelper.kUiPfPath, prefabName), Vector3.zero, Quaternion.identity);
            labelEffect = prefabGameObj.GetComponent<LabelEffect>();
            // pfName is the key ReleaseEffect uses to find this effect's list.
            labelEffect.pfName = prefabName;
        }

        if (ownerTf == null)
        {
            // With no owner given, the label follows the gold icon.
            ownerTf = _targetPosTf;
        }

        labelEffect.SetEffect(this, ownerTf, value);
    }

    public void ReleaseEffect(LabelEffect effect)
    {
        // Relies on the list that ShowLabelEffect created for this pfName.
        List<LabelEffect> freeLabelEffecTbl = _freeLabelEffecTbl[effect.pfName];
        freeLabelEffecTbl.Add(effect);
    }
}
