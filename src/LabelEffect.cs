/*
 * Pooled floating text that tracks a world object by projecting a point above it through the main
 * camera into the NGUI camera's space. LabelEffectMgr starts it with SetEffect. EndPos deactivates
 * it and hands it back to that manager's free list. Update does nothing while no owner transform
 * is set.
 */
using UnityEngine;

public class LabelEffect : MonoBehaviour 
{
    public UILabel _damageLabel;
    public TweenPosition _twPos;

    protected Camera _mainCamera;
    protected Camera _uiCamera;
    protected Transform _transform;
    protected Transform _ownerTf;

    LabelEffectMgr _owner;
    public string pfName { get; set; }

    void Awake()
    {
        // Finds the "Camera" child of the game UI root and reparents this label under it, so its
        // position is expressed in UI space.
        GameUiCtrl gameUiCtrl = DontDestroySingleton<GameMgr>.Instance.gameUi.GetComponent<GameUiCtrl>();
        UIRoot uiRoot = gameUiCtrl._uiRoot;
        Transform cameraTf = uiRoot.transform.Find("Camera");

        _mainCamera = Camera.main;
        _uiCamera = cameraTf.GetComponent<Camera>();

        _transform = transform;
        _transform.parent = cameraTf.transform;
        _transform.localPosition = _transform.localPosition;
        _transform.localRotation = Quaternion.identity;
        _transform.localScale = Vector3.one;

        OnAwake();
    }

    protected virtual void OnAwake ()
    {

    }

    protected virtual void OnUpdate ()
    {
        Vector3 pos = _ownerTf.position;
        // Lifts the anchor 0.8 world units above the owner before projecting.
        pos.y += 0.8f;
        Vector3 viewportPos = _mainCamera.WorldToViewportPoint(pos);
        // A zero z makes ViewportToWorldPoint place the result at the UI camera's own depth.
        viewportPos.z = 0f;

        Vector3 changePos = _uiCamera.ViewportToWorldPoint(viewportPos);
        _transform.position = changePos;
    }

    void Update()
    {
        if (_ownerTf == null)
        {
            return;
        }

        OnUpdate();
    }

    public void SetEffect (LabelEffectMgr owner, Transform ownerTransform, string damage)
    {
        NGUITools.SetActiveSelf(gameObject, true);



        _owner = owner;
        _ownerTf = ownerTransform;

        // Restarting from the beginning replays the tween when a pooled instance is reused.
        _twPos.ResetToBeginning();
        _twPos.PlayForward();
        SetLabel(damage);
        // Positions the label immediately, so its first visible frame is already beside the owner.
        OnUpdate();
    }

    virtual protected void SetLabel (string value)
    {
        _damageLabel.text = value.ToString();
    }

    public void EndPos()
    {
        // Clearing the owner stops Update while the label sits in the pool.
        _ownerTf = null;
        NGUITools.SetActiveSelf(gameObject, false);
        _owner.ReleaseEffect(this);
    }
}
