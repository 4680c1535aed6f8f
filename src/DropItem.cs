/*
 * Shows a gold coin over the spot on screen where something happened and flies it to the gold
 * icon, where it pays out gold. Awake moves the coin under the UI camera and stores the gold
 * icon's position as the target. DropItemMgr calls Init, either on a reused coin or on a new one,
 * which resets the coin and places it by projecting the start position through both cameras.
 * Update then moves the coin toward the target. On arrival it credits gold, plays sound and a
 * label effect, and returns itself to the owner's free list.
 */
using UnityEngine;


public class DropItem : MonoBehaviour
{
    private Transform _tf;
    private Transform _goldEffectTf;
    private Vector3 _startPos;
    private Vector3 _targetPos;

    /// <summary>
    /// Movement per second, in the UI camera's world space, passed to Vector3.MoveTowards.
    /// </summary>
    private float _speed = 1f;
    /// <summary>
    /// Arrival threshold: the payout happens once the coin is this close to the gold icon.
    /// </summary>
    private float _distance = 0.01f;
    /// <summary>
    /// Set on arrival so no second payout can happen before the coin is deactivated; Init clears it
    /// when the coin is reused.
    /// </summary>
    private bool _remove;
    private DropItemType _type;
    private DropItemMgr _owner;

    private Camera _mainCamera;
    private Camera _uiCamera;

    private void Awake()
    {
        GameUiCtrl uiCtrl = DontDestroySingleton<GameMgr>.Instance.gameUi.GetComponent<GameUiCtrl>();
        UIRoot uiRoot = uiCtrl._uiRoot;

        Transform uiCameraTf = uiRoot.transform.Find("Camera");

        _mainCamera = Camera.main;
        _uiCamera = uiCameraTf.GetComponent<Camera>();
        _tf = transform;
        _tf.parent = uiCameraTf.transform;
        _tf.localPosition = _tf.localPosition;
        _tf.localRotation = Quaternion.identity;
        _tf.localScale = Vector3.one;

        // The target is read once, in Awake, so a pooled coin keeps flying to the position the
        // icon had when the coin was created.
        _targetPos = uiCtrl._goldIconGo.transform.position;
        _goldEffectTf = uiCtrl._goldIconSp.transform;
    }

    private void Start()
    {
        UpdatePos();
    }

    public void Init(DropItemMgr owner, Vector3 startPos, DropItemType type)
    {
        NGUITools.SetActiveSelf(gameObject, true);

        _remove = false;
        _startPos = startPos;
        _type = type;
        _owner = owner;

        UpdatePos();
    }

    /// <summary>
    /// 2d 좌표를 구해줍니다.
    /// </summary>
    private void UpdatePos()
    {
        if (_tf == null)
        {
            return;
        }

        Vector3 pos = _startPos;
        // The world point goes to viewport coordinates of the main camera and then back out
        // through the UI camera, so the coin appears over the same screen spot in UI space.
        Vector3 vec = _mainCamera.WorldToViewportPoint(pos);

        // With z set to 0, the UI point is taken at zero depth from the UI camera and not at the
        // main camera's depth.
        vec.z = 0;
        Vector3 point = _uiCamera.ViewportToWorldPoint(vec);
        _tf.position = point;
    }

    private void Update()
    {
        if (_tf == null)
        {
            return;
        }

        if(_remove == true)
        {
            return;
        }

        Vector3 pos = _tf.position;
        float diff = (pos - _targetPos).magnitude;
        if (diff <= _distance)
        {
            long resultGold = 0;
            UsePointType usePointType = UsePointType.Etc;

            if (_type == DropItemType.Death)
            {
                resultGold = DontDestroySingleton<GameMgr>.Instance.gameInfo.GetGoldByEnemyKill();
                usePointType = UsePointType.EnemyKill;
            }
            else
            {
                resultGold = DontDestroySingleton<GameMgr>.Instance.gameInfo.GetGoldByTouch();
                usePointType = UsePointType.EnemyTouch;
            }

            // 보유 골드 증가
            resultGold = DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.AddItem(ItemIndex.Gold, resultGold, usePointType);

            // 골드 사운드
            DontDestroySingleton<SoundMgr>.Instance.PlaySound("effect_gold");

            // 골드 데미지 텍스트 이펙트
            CommonUtil.AddDamageLabelEffect(ConstHelper.kGoldUiPfName, MathFunc.CalcNumber(resultGold), _goldEffectTf);

            // The coin goes back into the pool before it is deactivated; the next Init reactivates
            // it.
            _owner.ReleaseDropItem(this);
            NGUITools.SetActiveSelf(gameObject, false);
            _remove = true;
        }
        else
        {
            _tf.position = Vector3.MoveTowards(pos, _targetPos, _speed * Time.deltaTime);
        }
    }
}
