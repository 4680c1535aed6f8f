/*
 * Serializable panel objects held by the character info popup, one per tab: grade-up requirements,
 * staging equipped abilities, the costume list and the story text. The popup calls each one's
 * RefreshUi with the character and resource data it has already loaded. The info and ability tabs
 * also supply ids for the popup's shared ability list. The ability tab stages slots in _equipList,
 * and the costume tab keeps the selected costume and equip mode; the popup reads both when their
 * buttons are pressed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Info tab: shows the next grade's level, gem and item requirements and decides whether grade-up
/// is allowed.
/// </summary>
[System.Serializable]
public class CharacterInfoTabData {
    public UILabel _gradeUpItemPriceLb;
    public UILabel _gradeUpGemPriceLb;
    public UILabel _reqLvLb;
    public UILabel _gradeUpBtLb;
    public UILabel _abilityEmptyLb;
    public UISprite _gradeUpIconSp;
    public UIButton _gradeUpBt;
    /// <summary>
    /// Not serialized, so it is not saved with the inspector data. It is set on every RefreshUi and
    /// read by the popup's grade-up button.
    /// </summary>
    [System.NonSerialized]
    public bool _canGradeUp = false;
    
    /// <summary>
    /// currPrice is the gem count and currItem is the count of the element's grade item. Each
    /// requirement label turns red when short: required level 20 at level 18 is red.
    /// </summary>
    public void RefreshUi(CharacterData charData, Res.Element resElement, long currPrice, long currItem) {
        int nextGrade = charData._grade + 1;
        Res.Grade resNextGrade = ResourceMgr.Instance.gradeLoader.GetData(nextGrade);

        _gradeUpIconSp.spriteName = resElement._gradeItemSpName;

        _reqLvLb.text = resNextGrade._reqLv.ToString();
        UpdateColorLabelByReqCount(charData._level, resNextGrade._reqLv, _reqLvLb);
        UpdateColorLabelByReqCount(currPrice, resNextGrade._buyPrice, _gradeUpGemPriceLb);
        UpdateColorLabelByReqCount(currItem, resNextGrade._reqItem, _gradeUpItemPriceLb);
        _canGradeUp = CheckGradeUp(resNextGrade, charData._level, resElement);

        // Shows the empty warning when there is no slot list or when EmptyEquipAbility reports no
        // equipped ability.
        if(charData._equipAbilitys == null || charData.EmptyEquipAbility() == true) {
            NGUITools.SetActiveSelf(_abilityEmptyLb.gameObject, true);
            _abilityEmptyLb.text = ResourceMgr.GetCapt("warning_ability_empty");
        } else {
            NGUITools.SetActiveSelf(_abilityEmptyLb.gameObject, false);
        }
        _gradeUpBt.isEnabled = _canGradeUp;
        // An inactive next grade shows coming_soon and hides its prices; CheckGradeUp has already
        // returned false for it.
        if(!resNextGrade._active) {
            _gradeUpBtLb.text = ResourceMgr.GetCapt("coming_soon");
            _gradeUpGemPriceLb.text = "?????";
            _gradeUpItemPriceLb.text = "?????";
        } else {
            _gradeUpBtLb.text = ResourceMgr.GetCapt("grade_up");
            _gradeUpGemPriceLb.text = resNextGrade._buyPrice.ToString();
            _gradeUpItemPriceLb.text = resNextGrade._reqItem.ToString();
        }
        
    }

    /// <summary>
    /// Equal counts are enough, so they show in yellow.
    /// </summary>
    void UpdateColorLabelByReqCount(long currCount, long reqCount, UILabel label) {
        if (currCount < reqCount)
            label.color = Color.red;
        else
            label.color = Color.yellow;
    }

    /// <summary>
    /// All four checks must pass: the next grade is active, the level is reached, and the gem and
    /// grade-item counts are high enough. Counts are read fresh from the inventory, not from the
    /// values passed to RefreshUi.
    /// </summary>
    bool CheckGradeUp(Res.Grade resNextGrade, int curLv, Res.Element resElement) {
        if (resNextGrade._active == false)
            return false;

        if (curLv < resNextGrade._reqLv)
            return false;

        if (GameMgr.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.Gem) < resNextGrade._buyPrice)
            return false;

        if (GameMgr.Instance.gameInfo.invenInfo.GetItemNum(resElement._gradeItemIndex) < resNextGrade._reqItem)
            return false;

        return true;
    }

    /// <summary>
    /// Appends the equipped ability ids and skips empty slots. With no slot list the input list
    /// comes back unchanged.
    /// </summary>
    public List<int> GetAbilityList(Res.Character resChar, CharacterData charData, List<int> abilityList) {
        if (charData._equipAbilitys == null)
            return abilityList;

        for (int i = 0; i < charData._equipAbilitys.Count; i++) {
            if (charData._equipAbilitys[i] == ConstHelper.kInvalidValue)
                continue;

            abilityList.Add(charData._equipAbilitys[i]);
        }

        return abilityList;
    }

}

/// <summary>
/// Ability tab: stages a new set of equipped abilities and enables the change button only when it
/// differs from what is equipped.
/// </summary>
[System.Serializable]
public class CharacterInfoAbilityMgrData {
    public UISprite[] _abilitySps;
    public UILabel[] _abilityLbs;
    public UILabel _changeBtLb;
    public UIButton _changeBt;

    /// <summary>
    /// Staged copy of the equipped slots. The popup passes it to ChangeAbility on the team info
    /// when the change button is pressed.
    /// </summary>
    private List<int> _equipList = new List<int>();
    public List<int> equipList {
        get { return _equipList; }
    }

    /// <summary>
    /// Resets staging to the current slots and disables the button. AddRange needs _equipAbilitys
    /// to be non-null.
    /// </summary>
    public void RefreshUi(CharacterData charData) {
        _changeBtLb.text = ResourceMgr.GetCapt("character_info_change");
        _changeBt.isEnabled = false;
        _equipList.Clear();
        _equipList.AddRange(charData._equipAbilitys);
        UpdateUi(charData);
    }

    /// <summary>
    /// An empty slot dims its sprite to alpha 0.1 and shows the slot caption (weapon, turn or
    /// support for slots 0 to 2). A filled slot shows the name of its real ability id. _equipList
    /// needs at least as many entries as _abilityLbs.
    /// </summary>
    void UpdateUi(CharacterData charData) {
        for(int i=0;i<_abilityLbs.Length;i++) {
            string ability = string.Empty;
            if (_equipList[i] == ConstHelper.kInvalidValue) {
                _abilitySps[i].alpha = 0.1f;
                switch (i) {
                    case 0:
                        ability = ResourceMgr.GetCapt("character_info_weapon");
                        break;
                    case 1:
                        ability = ResourceMgr.GetCapt("character_info_turn");
                        break;
                    case 2:
                        ability = ResourceMgr.GetCapt("character_info_support");
                        break;
                }
            } else {
                int equipAbility = _equipList[i];
                AbilityData abilityData = charData.GetAbilityData(equipAbility);
                Res.Ability resAbility = ResourceMgr.GetAbility(abilityData.GetRealAbilityId());
                ability = ResourceMgr.GetCapt(resAbility._nameCaptId);
                _abilitySps[i].alpha = 1.0f;
            }
            _abilityLbs[i].text = ability;
        }
    }

    public void ChangeAbility(CharacterData charData, int abilityId) {
        // Does nothing if the id is already staged or the character does not own it.
        if (_equipList.Contains(abilityId))
            return;

        bool ret = charData._abilitys.Exists((AbilityData abilityData) => {
            return abilityData._abilityId == abilityId;
        });
        if (ret == false)
            return;

        // The slot comes from the ability id: with delimiter 10000, id 20005 is type 2 and goes into
        // slot index 1.
        int abilityType = abilityId / ConstHelper.kAbilityTypeDelimiter;
        _equipList[abilityType - 1] = abilityId;
        
        UpdateUi(charData);            

        // The button is enabled if any staged slot differs. With equipped 10001, 20003, 30002,
        // picking 20005 stages 10001, 20005, 30002 and enables it.
        bool isChanged = false;
        for (int i = 0; i < _equipList.Count; i++) {
            if(_equipList[i] != charData._equipAbilitys[i]) {
                isChanged = true;
                break;
            }
        }
        _changeBt.isEnabled = isChanged;
    }

    /// <summary>
    /// Lists every owned ability id first, then walks the character's candidate ids in table order
    /// and adds ones not yet listed. The loop bound is _abilityTypes.Count, so _abilityValues needs
    /// at least that many entries.
    /// </summary>
    public List<int> GetAbilityList(Res.Character resChar, CharacterData charData, List<int> abilityList) {
        for (int i = 0; i < charData._abilitys.Count; i++)
            abilityList.Add(charData._abilitys[i]._abilityId);
        
        bool skip = false;
        AbilityType beforeType = AbilityType.None;
        for (int j=0; j<resChar._abilityTypes.Count; j++) {
            int abilityId = resChar._abilityValues[j];
            AbilityType abilityType = CommonUtil.GetAbilityType(abilityId);
            AbilityData sameAbility = null;
            // The id is not in the list only after a full scan. In that case sameAbility holds
            // GetAbilityData for the last listed id of the same type.
            int abilityIdx = abilityList.FindIndex((int inId)=> {
                AbilityType inType = CommonUtil.GetAbilityType(inId);
                if(inType == abilityType) {
                    sameAbility = charData.GetAbilityData(inId);
                }
                return inId == abilityId;
            });
            if (abilityIdx < 0) {
                // A new type resets the one-per-run limit before this entry may use it.
                if (abilityType != beforeType)
                    skip = false;
                // With no same-type entry, only the first entry of a run of consecutive same-type
                // candidates is added.
                if (sameAbility == null) {
                    // 중복된 Ability가 없을 경우
                    if(abilityType != beforeType)
                        abilityList.Add(abilityId);
                } else {
                    Res.GradeTreeAbility resGradeTree = ResourceMgr.Instance.gradeTreeAbilityLoader.GetData(abilityId);
                    // With a same-type ability in its last two grade-tree steps, one candidate is
                    // added per run. It is added only while fewer ids of that type are listed than
                    // _sameAbilityTbl holds for the type.
                    if (sameAbility._treeIdx == resGradeTree._tree.Count - 2 || sameAbility._treeIdx == resGradeTree._tree.Count - 1) {
                        // 목표임계어빌리티가 1~2 남았을 경우에는 표현 중지
                        // 몇개 가지고 있는지.                        
                        List<int> sameTypeList = resChar._sameAbilityTbl[abilityType];
                        List<int> hasAbilityList = abilityList.FindAll((int inId) => {
                            AbilityType inType = CommonUtil.GetAbilityType(inId);
                            return abilityType == inType;
                        });
                        if (hasAbilityList.Count < sameTypeList.Count && skip == false) {
                            skip = true;
                            abilityList.Add(abilityId);
                        }
                    }
                }                
            }
            // Remembers the type, so runs are counted over consecutive candidates only.
            beforeType = abilityType;
        }
        
        return abilityList;
    }
}

/// <summary>
/// Costume tab: a wrap list of the character's costumes, a selection, and an equip or unequip
/// button.
/// </summary>
[System.Serializable]
public class CharacterInfoCostumeTabData {
    public UILabel _allroundCostumeLb;
    public UILabel _allroundCosutmeCountLb;
    public UILabel _descLb;
    public UILabel _equipBtLb;
    public UIButton _equipBt;
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;

    private List<int> _costumeIds;
    private int _charId;
    private int _listCount;
    private CharacterInfoPopup _owner;

    /// <summary>
    /// Every row UI ever created, so a selection can update the highlight on all of them.
    /// </summary>
    private List<CharacterInfoCostumeListUi> _allItemUis = new List<CharacterInfoCostumeListUi>();    
    public enum CostumeEquipType {
        None,
        Equip,
        Unequip
    }
    /// <summary>
    /// Set by RefreshBottomUi; the popup reads it when the equip button is pressed.
    /// </summary>
    public CostumeEquipType costumeEquipType {  get; private set; }

    /// <summary>
    /// Not reset by RefreshUi, so the selection survives refreshes.
    /// </summary>
    private int _selectedCostumeId = ConstHelper.kInvalidValue;
    public int selectedCostumeId {
        get  {  return _selectedCostumeId;   }
    }

    /// <summary>
    /// Stores the owner and costume ids, then sets up the wrap list the same way as the popup's
    /// ability list: minIndex -(count-1), with rows mapped back through Math.Abs.
    /// </summary>
    public void RefreshUi(CharacterInfoPopup owner, Res.Character resData, CharacterData charData) {
        _owner = owner;
        _charId = charData._charId;
        _costumeIds = resData._costumeIds;
        _listCount = _costumeIds.Count;
        _uiWarp.onInitializeItem = OnInitializeItem;
        _uiWarp.minIndex = -(_listCount - 1);
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();

        _allroundCostumeLb.text = ResourceMgr.GetCapt("costume_allround_piece_count");            
        RefreshBottomUi("costume_buy_allround_piece_desc");
    }

    /// <summary>
    /// The button is enabled only when the selected costume is owned. Its mode follows any equipped
    /// costume, not the selection: with a costume equipped it always reads unequip.
    /// </summary>
    public void RefreshBottomUi(string captId) {
        _descLb.text = ResourceMgr.GetCapt(captId);
        _allroundCosutmeCountLb.text = GameMgr.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.CostumePiece).ToString();

        CharacterData charData = GameMgr.Instance.gameInfo.teamInfo.GetCharacterData(_charId);
        bool hasSelCostume = charData.HasCostume(_selectedCostumeId);
        _equipBt.isEnabled = _selectedCostumeId != ConstHelper.kInvalidValue
            && hasSelCostume;

        if (charData._equipCostumeId != ConstHelper.kInvalidValue) {
            _equipBtLb.text = ResourceMgr.GetCapt("unequip");
            costumeEquipType = CostumeEquipType.Unequip;
        } else {
            _equipBtLb.text = ResourceMgr.GetCapt("equip");
            costumeEquipType = CostumeEquipType.Equip;
        }
    }

    /// <summary>
    /// On a cell's first use its items are created and recorded in _allItemUis; later calls reuse
    /// them.
    /// </summary>
    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        var prefabLoader = go.GetComponent<UIPrefabLoader>();
        
        if (prefabLoader._itemList.Count == 0) {
            prefabLoader.CreateItem();
            for (int jj = 0; jj < prefabLoader._itemList.Count; jj++) {
                var itemUi = prefabLoader._itemList[jj].GetComponent<CharacterInfoCostumeListUi>();
                _allItemUis.Add(itemUi);
            }
        }

        var costumeListUi = prefabLoader._itemList[0].GetComponent<CharacterInfoCostumeListUi>();
        int index = System.Math.Abs(realIndex);

        if (index < _listCount) {
            costumeListUi.gameObject.SetActive(true);
            costumeListUi.SetInfo(this, index, _costumeIds[index], _charId);
        } else
            costumeListUi.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the owner's header without rebuilding its list, then selects the row again.
    /// </summary>
    public void OnRefreshUi(int listIdx, int costumeId) {
        _owner.RefreshUi(false, false);
        OnSelectListItemUi(listIdx, costumeId);
    }

    public void OnSelectListItemUi(int listIdx, int costumeId) {
        _selectedCostumeId = costumeId;
        // Highlights only the row whose listIdx matches.
        for (int i = 0; i < _allItemUis.Count; i++) {
            CharacterInfoCostumeListUi ui = _allItemUis[i];
            ui.SetActiveSelectedUi(ui.listIdx == listIdx);
        }

        RefreshBottomUi("costume_buy_allround_piece_desc");
    }

}

/// <summary>
/// Story tab: the description text and a background image.
/// </summary>
[System.Serializable]
public class CharacterInfoStoryTabData {
    public UILabel _stroyDescLb;
    public UITexture _bgTx;

    public void RefreshUi(Res.Character resData) {
        _stroyDescLb.text = ResourceMgr.GetCapt(resData._descCaptId);
        // The background is loaded only while the texture is empty, so it is loaded once.
        if (_bgTx.mainTexture == null)
            CommonUtil.LoadImg(_bgTx, ConstHelper.kStoryPopupBgPath);
    }
}
