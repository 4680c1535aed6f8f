/*
 * Shows one character's slot in a dungeon battle summary: name and icon from the character table,
 * plus accumulated damage and attack count with a slider for each. SetInfo stores the slot index
 * and draws the row with zeros, and later totals come in through Refresh.
 */
using UnityEngine;

public class DungeonBattleListUi : MonoBehaviour
{
    public UILabel _nameLb;
    public UILabel _accuAtkLb;
    public UILabel _accumAtkCountLb;
    public UISlider _progressBar;
    public UISlider _atkCountSl;
    public UISprite _iconSp;

    /// <summary>
    /// Stays kInvalidValue until SetInfo runs.
    /// </summary>
    int _slotIdx = ConstHelper.kInvalidValue;

    void Start() { }

    /// <summary>
    /// 정보 셋
    /// </summary>
    public void SetInfo(int slotIdx, int charId)
    {
        // Reads the character resource table, not the team's character data.
        Res.Character charData = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);

        _slotIdx = slotIdx;
        _nameLb.text = ResourceMgr.GetCapt(charData._nameCaptId);
        _iconSp.spriteName = charData._iconSpName;

        // The row starts at zero damage and zero attacks.
        Refresh(_slotIdx, 0, 0f, 0, 0f);
    }

    /// <summary>
    /// UI 갱신
    /// </summary>
    public void Refresh(int slotIdx, int damage, float dmgRatio, int atkCount, float atkCntRatio)
    {
        _accuAtkLb.text = string.Format("{0} {1}", 
            ResourceMgr.GetCapt("atk_amount"), MathFunc.CalcNumber(damage));
        // The ratio goes straight to the slider, whose value spans 0 to 1, so callers pass a
        // fraction; 0.25 fills a quarter.
        _progressBar.value = dmgRatio / 1f;

        _accumAtkCountLb.text = string.Format("{0} {1}", 
            ResourceMgr.GetCapt("atk_count"), MathFunc.CalcNumber(atkCount));
        _atkCountSl.value = atkCntRatio / 1f;
    }

    /// <summary>
    /// Exposes the index stored by SetInfo.
    /// </summary>
    public int slotIdx { get { return _slotIdx; } }
}
