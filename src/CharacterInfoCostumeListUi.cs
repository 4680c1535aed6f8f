/*
 * Shows one costume row in the character info popup and runs its buy or enhance flow. SetInfo
 * stores the owner, list index, costume id and character id, then Refresh fills labels from the
 * costume table and the character's piece count. It chooses a buy layout that lists every required
 * item, or an enhance layout that needs only pieces and is hidden at max level. CheckBuyableState
 * runs at the end of Refresh and caches _hasCostume, _canBuy, _needAllroundPiece and
 * _needAllroundPieceCount, which OnClickBuyBt reads, so a click acts on the state of the last
 * Refresh. Allround pieces from the inventory can cover a shortfall of this costume's own pieces
 * after a confirmation popup, and a successful purchase goes on to ConfirmEquip.
 */
using UnityEngine;

/// <summary>
/// 캐릭터 정보 팝업 리스트 UI
/// </summary>
public class CharacterInfoCostumeListUi : MonoBehaviour
{
    public UILabel _nameLb;
    public UILabel _statTitleLb;
    public UILabel _statLb;
    public UILabel _dropLb;
    public UILabel _buyBtLb;
    public UILabel _lvTitleLb;
    public UILabel _buyConditionTitleLb;
    public UILabel _curPieceTitleLb;
    public UILabel _curPieceCntLb;
    public UILabel _equippedLb;
    public UISprite _iconSp;
    public UISprite _pieceIconSp;
    public GameObject _equippedUi;
    public GameObject _selectedUi;
    public GameObject _buyUi;
    public UIButton _buyBt;
    /// <summary>
    /// Parallel arrays indexed by the position in the costume's _buyItemTypes, so each needs at
    /// least that many entries.
    /// </summary>
    public UILabel[] _reqItemCounts;
    public UISprite[] _reqItemSps;

    int _costumeId;
    int _charId;
    /// <summary>
    /// Position in the owner's list, passed back on selection and refresh so the owner can find
    /// this row.
    /// </summary>
    public int listIdx { get; private set; }

    CharacterInfoCostumeTabData _owner;
    bool _hasCostume;
    bool _needAllroundPiece;
    /// <summary>
    /// Shortfall in costume pieces to be covered from allround pieces; 0 when no allround pieces
    /// are needed.
    /// </summary>
    long _needAllroundPieceCount;
    bool _canBuy = true;

    void Start() { }

    /// <summary>
    /// 정보 셋
    /// </summary>
    public void SetInfo(CharacterInfoCostumeTabData owner, int listIndex, 
        int costumeId, int charId)
    {
        NGUITools.SetActiveSelf(_selectedUi, false);

        listIdx = listIndex;
        _owner = owner;
        _costumeId = costumeId;
        _charId = charId;

        Refresh();
    }

    /// <summary>
    /// 선택된 UI Active
    /// </summary>
    public void SetActiveSelectedUi(bool active)
    {
        // Rows that are inactive ignore selection changes.
        if (!gameObject.activeSelf)
            return;

        NGUITools.SetActiveSelf(_selectedUi, active);
    }

    /// <summary>
    /// UI 갱신
    /// </summary>
    public void Refresh()
    {
        CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_charId);
        Res.Costume resCostume = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(_costumeId);

        _curPieceTitleLb.text = ResourceMgr.GetCapt("costume_piece_count");
        // The row is marked equipped when the character's equipped costume id matches this
        // costume.
        SetActiveEquippedLb(charData._equipCostumeId == _costumeId);
        _iconSp.spriteName = resCostume._iconSpName;
        _pieceIconSp.spriteName = resCostume._pieceSpName;
        _nameLb.text = ResourceMgr.GetCapt(resCostume._nameCaptId);
        _dropLb.text = string.Format(ResourceMgr.GetCapt("costume_drop_title"), ResourceMgr.GetCapt(resCostume._descCaptId));
        _statTitleLb.text = CommonUtil.GetStatusAbbreviation(resCostume._statIndex);
        // This count is the character's pieces of this costume only, not the inventory's allround
        // pieces.
        _curPieceCntLb.text = charData.GetCostumePieceCount(_costumeId).ToString();

        bool hasCostume = charData.HasCostume(_costumeId);
        // The base stat percent; an owned costume adds a per-level bonus in the branch below.
        int statValue = resCostume._statPercentValue;

        // 코스튬을 가지고 있지 않다면
        if(!hasCostume)
        {
            // A reused row may have hidden these for a max-level or owned costume.
            NGUITools.SetActiveSelf(_buyUi, true);
            _buyBtLb.text = ResourceMgr.GetCapt("buy");
            _buyConditionTitleLb.text = ResourceMgr.GetCapt("buy_condition");
            _lvTitleLb.text = string.Format(ConstHelper.kLevelFormat, 1);

            // The buy layout shows every required item, using the costume's own piece sprite for
            // piece entries.
            for(int i = 0; i < resCostume._buyItemTypes.Count; ++i)
            {
                ItemIndex type = resCostume._buyItemTypes[i];
                NGUITools.SetActiveSelf(_reqItemCounts[i].gameObject, true);
                NGUITools.SetActiveSelf(_reqItemSps[i].gameObject, true);
                _reqItemCounts[i].text = resCostume._buyItemCounts[i].ToString();
                
                if(type == ItemIndex.CostumePiece)
                {
                    _reqItemSps[i].spriteName = resCostume._pieceSpName;
                }
                else
                {
                    // Other requirements take their icon from the item table, with the ItemIndex
                    // value used as the item id.
                    _reqItemSps[i].spriteName = DontDestroySingleton<ResourceMgr>.Instance.itemLoader.GetData((int)type)._iconSpName;
                }
            }
        }
        // 가지고 있다면
        else
        {
            _buyConditionTitleLb.text = ResourceMgr.GetCapt("enhance_condition");
            CostumeData data = charData.GetCostume(_costumeId);
            // Base 10, per-level 2 and level 3 give a stat of 16.
            statValue += resCostume._addLvUpValue * data._lv;
            // The label shows the level an enhancement would reach, which is the current level
            // plus one.
            _lvTitleLb.text = string.Format(ConstHelper.kLevelFormat, data._lv + 1);

            // 최고레벨
            if (data._lv >= resCostume._maxLv)
            {
                // At max level the whole buy/enhance block is hidden.
                NGUITools.SetActiveSelf(_buyUi, false);
            }
            else
            {
                NGUITools.SetActiveSelf(_buyUi, true);
                _buyBtLb.text = ResourceMgr.GetCapt("enhance");

                for (int j = 0; j < resCostume._buyItemTypes.Count; ++j)
                {
                    // Enhancing needs only pieces, so only slot 0 stays visible, showing the
                    // per-level piece count.
                    NGUITools.SetActiveSelf(_reqItemCounts[j].gameObject, j == 0);
                    NGUITools.SetActiveSelf(_reqItemSps[j].gameObject, j == 0);
                    if (j == 0)
                    {
                        _reqItemCounts[j].text = resCostume._lvUpPieceCnt.ToString();
                        _reqItemSps[j].spriteName = resCostume._pieceSpName;
                    }
                }
            }
        }

        _statLb.text = string.Format(ConstHelper.kPlusPercent, statValue);
        CheckBuyableState(charData, resCostume, hasCostume);
    }

    /// <summary>
    /// 구매가능한지 체크
    /// </summary>
    void CheckBuyableState(CharacterData charData, Res.Costume resData, bool hasCostume)
    {
        // Always true; it is compared against _needAllroundPiece when the button state is set.
        bool sucess = true;
        // All cached flags are reset here, so each Refresh starts the purchase check from scratch.
        _hasCostume = hasCostume;
        _canBuy = true;
        _needAllroundPiece = false;
        _needAllroundPieceCount = 0;

        // 코스튬을 가지고 있지 않다면
        if(!hasCostume)
        {
            for(int i = 0; i < resData._buyItemTypes.Count; ++i)
            {
                ItemIndex type = resData._buyItemTypes[i];
                long needCount = resData._buyItemCounts[i];
                long currCount = 0;

                // 조각이라면
                if(type == ItemIndex.CostumePiece)
                {
                    // The character's own pieces for this costume are counted first, and the
                    // inventory's allround pieces are read as a fallback.
                    currCount = charData.GetCostumePieceCount(_costumeId);
                    long allroundPieceCount = DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.CostumePiece);

                    if(currCount < needCount)
                    {
                        // 수집한것으로 구매가능하다면
                        if(currCount + allroundPieceCount >= needCount)
                        {
                            _needAllroundPiece = true;
                            // Need 30 with 22 held and 10 allround: 32 ≥ 30, so 8 allround pieces
                            // are marked for use. With only 5 allround, 27 < 30, so buying is
                            // refused and the loop stops.
                            _needAllroundPieceCount = needCount - currCount;
                        }
                        // 구매가 불가하다면
                        else
                        {
                            _canBuy = false;
                            break;
                        }
                    }
                    // The piece entry is settled, so the loop moves on to the next requirement.
                    continue;
                }
                // 조각이 아니라면
                else
                {
                    // Any other requirement has to be met in full from the inventory, with no
                    // fallback.
                    currCount = DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNum(type);

                    if(currCount < needCount)
                    {
                        _canBuy = false;
                        break;
                    }
                }
            }
        }
        // 코스튬을 가지고있다면
        else
        {
            // Enhancing checks only the per-level piece count, using the same allround fallback as
            // buying.
            long needPiece = resData._lvUpPieceCnt;
            int currPiece = charData.GetCostumePieceCount(_costumeId);
            long allroundPieceCount = DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.CostumePiece);

            if(currPiece < needPiece)
            {
                // 수집한것으로 구매가능하다면
                if (currPiece + allroundPieceCount >= needPiece)
                {
                    _needAllroundPiece = true;
                    _needAllroundPieceCount = needPiece - currPiece;
                }
                // 구매가 불가하다면
                else
                {
                    _canBuy = false;
                }
            }
        }

        // The button is enabled when buying is allowed or allround pieces are needed. OnClickBuyBt
        // still checks _canBuy and shows a not-enough message when it is false.
        _buyBt.isEnabled = (_canBuy || _needAllroundPiece == sucess);
    }

    /// <summary>
    /// 장착중 레이블 활성화
    /// </summary>
    void SetActiveEquippedLb(bool active)
    {
        NGUITools.SetActiveSelf(_equippedUi, active);
        // The caption is reassigned on every call, whether or not the equipped UI is visible.
        _equippedLb.text = ResourceMgr.GetCapt("equipped");
    }

    /// <summary>
    /// Buy버튼 클릭
    /// </summary>
    public void OnClickBuyBt()
    {
        SoundMgr.PlayClickSound();

        // A confirmation message id is set only when allround pieces are needed, choosing the buy
        // or the enhance wording.
        string confirmMsgId = string.Empty;
        // 아직 가지고 있지 않다면
        if (!_hasCostume)
        {
            if (_needAllroundPiece)
            {
                confirmMsgId = "costume_confirm_buy_allround_piece";
            }
        }
        // 가지고 있다면
        else
        {
            if (_needAllroundPiece)
            {
                confirmMsgId = "costume_confirm_enhance_allround_piece";
            }
        }

        // 구매 불가
        if(!_canBuy)
        {
            // When buying is not possible, only the owner's bottom message changes.
            _owner.RefreshBottomUi("costume_buy_not_enough");
        }
        // 구매 가능
        else
        {
            // 수집으로 구매해야할 경우
            if (_canBuy && _needAllroundPiece)
            {
                 // After confirmation the costume is bought with the allround shortfall, and that
                 // many allround pieces are then deducted from the inventory.
                 DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOkCancel, confirmMsgId, (result, closeData) =>
                 {
                     if (result == BtResultType.kCancel)
                     {
                         return;
                     }

                     // When BuyCostume returns true, the equip prompt follows; otherwise the row
                     // is refreshed through the owner.
                     bool hasCostume = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.BuyCostume(_charId, _costumeId, _needAllroundPieceCount);
                     DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(ItemIndex.CostumePiece, _needAllroundPieceCount);

                     // 코스튬 확보
                     if (hasCostume)
                     {
                         ConfirmEquip();
                     }
                     else
                     {
                         _owner.OnRefreshUi(listIdx, _costumeId);
                     }
                 });
            }
            // 아닐경우
            else 
            {
                // Without an allround shortfall, the purchase runs immediately with zero allround
                // pieces.
                bool hasCostume = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.BuyCostume(_charId, _costumeId, 0);

                // 코스튬 확보
                if (hasCostume)
                {
                    ConfirmEquip();
                }
                else
                {
                    _owner.OnRefreshUi(listIdx, _costumeId);
                }
            }
        }
    }

    /// <summary>
    /// 장착 확인
    /// </summary>
    void ConfirmEquip()
    {
        Res.Costume resData = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(_costumeId);
        // The completion text is the caption with the costume's name filled in.
        string completeMsg = string.Format(ResourceMgr.GetCapt("costume_buy_complete"), ResourceMgr.GetCapt(resData._nameCaptId));
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOkCancel,
            new MsgPopupData(completeMsg, false, false), (result, closeData) => {
                // Cancelling leaves the costume unequipped and skips the owner refresh in this
                // callback.
                if (result == BtResultType.kCancel)
                {
                    return;
                }

                // Equips the costume, then asks the owner to refresh this row by index.
                DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.EquipCostume(_charId, _costumeId);
                _owner.OnRefreshUi(listIdx, _costumeId);
                return;
            }
        );
    }

    /// <summary>
    /// 클릭
    /// </summary>
    void OnClick()
    {
        SoundMgr.PlayClickSound();
        // Row clicks select this costume in the owner by list index.
        _owner.OnSelectListItemUi(listIdx, _costumeId);
    }
}
