/*
 * Shows one emblem in the shop with its name, stat bonuses and buy costs, and buys it when every
 * cost can be paid. A successful buy goes through emblemInfo.BuyEmblem, refreshes the owning
 * EmblemUi and plays a tween on a success label, which OnFinishedSuccessTw hides again.
 */
using UnityEngine;

public class EmblemBuyListUi : MonoBehaviour
{
    public StatusIndex[] _stats;
    public UILabel[] _statLbs;
    public UILabel[] _buyPriceLbs;
    public UISprite[] _buyIconSps;

    public UILabel _buyTitleLb;
    public UILabel _buyBtLb;
    public UILabel _nameLb;
    public UILabel _descLb;
    public UILabel _successLb;

    public UISprite _iconSp;
    public UISprite _frameSp;

    public UIButton _buyBt;
    public TweenPosition _successTw;

    private EmblemUi _owner;
    /// <summary>
    /// Invalid until SetInfo, so Refresh does nothing before then.
    /// </summary>
    private int _emblemId = ConstHelper.kInvalidValue;

    // Use this for initialization
    void Start()
    {

    }

    public void SetInfo(EmblemUi owner, int emblemId)
    {
        _owner = owner;

        _emblemId = emblemId;
        Refresh();
    }

    public void Refresh()
    {
        if (_emblemId == ConstHelper.kInvalidValue)
        {
            return;
        }

        NGUITools.SetActiveSelf(_successLb.gameObject, false);

        _buyTitleLb.text = ResourceMgr.GetCapt("buy_condition");
        _buyBtLb.text = ResourceMgr.GetCapt("buy");
        _successLb.text = ResourceMgr.GetCapt("buy_success");
        Res.Emblem resEmblem = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(_emblemId);

        _frameSp.spriteName = resEmblem._frameSpName;
        _iconSp.spriteName = resEmblem._iconSpName;

        _nameLb.text = string.Format(ResourceMgr.GetCapt("emblem_name"), resEmblem._lv, 
                                        ResourceMgr.GetCapt(resEmblem._elementCaptId));
        string statusName = string.Empty;
        // Stat bonuses are joined as abbreviation+value pairs separated by ", "; _statIndies and
        // _stats are read as parallel lists.
        for (int i = 0; i < resEmblem._statIndies.Count; ++i)
        {
            if (i != 0) statusName += ", ";
            statusName += string.Format("{0}+{1}", CommonUtil.GetStatusAbbreviation(resEmblem._statIndies[i]),
                                        resEmblem._stats[i]);
        }

        _descLb.text = string.Format(ResourceMgr.GetCapt("emblem_desc"), statusName);

        // Indexes the emblem's cost lists by the number of cost sprites, so every emblem must list
        // at least that many costs.
        for (int i = 0; i < _buyIconSps.Length; ++i)
        {
            ItemIndex itemIndex = resEmblem._buyItemIndies[i];
            Res.Item resItem = DontDestroySingleton<ResourceMgr>.Instance.itemLoader.GetData((int)itemIndex);
            _buyIconSps[i].spriteName = resItem._iconSpName;
            _buyPriceLbs[i].text = MathFunc.CalcNumber(resEmblem._buyItemCounts[i]);
        }
    }

    public void ClickBuyBt()
    {
        SoundMgr.PlayClickSound();
        bool canBuy = true;
        Res.Emblem resEmblem = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(_emblemId);
        // Stops at the first cost item the inventory lacks.
        for (int j = 0; j < resEmblem._buyItemIndies.Count; ++j)
        {
            ItemIndex itemIndex = resEmblem._buyItemIndies[j];
            int itemCount = resEmblem._buyItemCounts[j];
            if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(itemIndex, itemCount))
            {
                canBuy = false;
                break;
            }
        }
        if (!canBuy)
        {
            _buyBtLb.color = Color.red;
            // The buy label flashes red for half a second, and then the named reset turns it
            // white.
            Invoke("ResetOrigColorJoinPriceLabel", 0.5f);
            return;
        }

        DontDestroySingleton<GameMgr>.Instance.gameInfo.emblemInfo.BuyEmblem(_emblemId);
        _owner.Refresh();
        // Rewinding first lets the success tween replay from its start on each buy.
        _successTw.ResetToBeginning();
        NGUITools.SetActiveSelf(_successLb.gameObject, true);
        _successTw.PlayForward();
    }

    private void ResetOrigColorJoinPriceLabel()
    {
        _buyBtLb.color = Color.white;
    }

    public void OnFinishedSuccessTw() 
    {
        NGUITools.SetActiveSelf(_successLb.gameObject, false);
    }
}
