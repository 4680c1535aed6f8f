/*
 * Tracks per-character damage during a battle and lists it in a wrapped scroll view. SetupDialog
 * builds one data record per occupied placement slot. While the popup is registered,
 * attack-to-target events supply an attacker slot and a damage value that feed RefreshUi.
 * RefreshUi updates that slot's totals and the overall totals, then redraws every row created so
 * far with its share of total damage and of total hits. OnInitializeItem creates rows lazily and
 * collects them into _allItemUis for later refreshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 전투 통계 팝업.
public class DungeonBattleListPopup : Popup {
  public UILabel[] _itemLbs;
  // 제목.
  public UILabel _titleLb;
  public UILabel _giveUpBtLb;
  public UIScrollView _scrollView;
  public UIWrapContent _uiWarp;

  // 리스트 갯수
  int _listCount;
  // List 용 데이터
  List<DungeonBattleData> _dataList = new List<DungeonBattleData>();
  // 유아이 아이템 리스트 (초기화 시 사용)
  List<DungeonBattleListUi> _allItemUis = new List<DungeonBattleListUi>();

  // 마지막에 전투결과 알려줄 때 계산 용.
  int _totalAccumAtk;
  int _totalAccumAtkCnt;

  #region popup override
  protected override void RegisterEventListener() {
    base.RegisterEventListener();
    DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kAttackToTargetEvt, HandleEventType);
  }

  protected override void UnregisterEventListener() {
    base.UnregisterEventListener();
    DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kAttackToTargetEvt, HandleEventType);
  }

  public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb) {
    base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
  }

  protected override void SetupDialog() {
    base.SetupDialog();

    _titleLb.text = ResourceMgr.GetCapt("battle_statistics");
    _giveUpBtLb.text = ResourceMgr.GetCapt("battle_give_up");

    List<int> usingChars = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetPlacementCharactersByBattleType();
    // The loop index i is kept as the slot index even when empty slots are skipped, so slot
    // indices and list positions can differ.
    for(int i = 0; i < usingChars.Count; i++) {
      int charId = usingChars[i];

      // 캐릭이 장착 되어있지 않으면 넘김.
      if(charId == ConstHelper.kInvalidValue) {
        continue;
      }

      DungeonBattleData newData = new DungeonBattleData(i, charId);
      _dataList.Add(newData);
    }

    _listCount = _dataList.Count;

    _uiWarp.onInitializeItem = OnInitializeItem;
    // The wrap content counts downward. With 3 records, minIndex is -2 and realIndex runs 0, -1,
    // -2; OnInitializeItem maps these back to data 0, 1, 2 with Math.Abs.
    _uiWarp.minIndex = -(_listCount - 1);
    _uiWarp.SortBasedOnScrollMovement();

    _scrollView.ResetPosition();
  }

  // 데미지를 알려준다.
  public void RefreshUi(int slotIdx, int damage) {
    // Looks up the record by slot index, not by list position, because the attacker in the event
    // is a slot index.
    int findIdx = _dataList.FindIndex(battleData => battleData._slotIdx == slotIdx);
    _dataList[findIdx]._accumAtk += damage;
    _dataList[findIdx]._accumAtkCnt++;
    _totalAccumAtk += damage;
    _totalAccumAtkCnt++;

    for(int i = 0; i < _allItemUis.Count; i++) {
      int itemSlotIdx = _allItemUis[i].slotIdx;

      if(itemSlotIdx == ConstHelper.kInvalidValue) {
        continue;
      }

      DungeonBattleData data = _dataList.Find(battleData => battleData._slotIdx == itemSlotIdx);
      int accumAtk = data._accumAtk;
      // Shares are fractions of the totals. If slot 0 has dealt 300 and slot 2 has dealt 100,
      // their rows get 0.75 and 0.25.
      float atkPercent = (float)accumAtk / _totalAccumAtk;

      int accumAtkCnt = data._accumAtkCnt;
      float atkCntPercent = (float)accumAtkCnt / _totalAccumAtkCnt;

      _allItemUis[i].Refresh(itemSlotIdx, accumAtk, atkPercent, accumAtkCnt, atkCntPercent);
    }
  }
  #endregion

  #region callback func.
  public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
    UIPrefabLoader uiLoader = go.GetComponent<UIPrefabLoader>();
    // CreateItem runs only the first time a pooled cell is initialized. Its new rows are added to
    // _allItemUis once, so RefreshUi can later reach every row.
    if(uiLoader._itemList.Count == 0) {
      uiLoader.CreateItem();

      for(int i = 0; i < uiLoader._itemList.Count; i++) {
        DungeonBattleListUi ui = uiLoader._itemList[i].GetComponent<DungeonBattleListUi>();
        _allItemUis.Add(ui);
      }
    }

    DungeonBattleListUi listUi = uiLoader._itemList[0].GetComponent<DungeonBattleListUi>();

    int dataIdx = Math.Abs(realIndex);
    // Indices past the data count hide the row instead of showing stale content.
    if(dataIdx < _listCount) {
      DungeonBattleData data = _dataList[dataIdx];

      listUi.gameObject.SetActive(true);
      listUi.SetInfo(data._slotIdx, data._charId);
      // A row drawn again keeps the damage tallied so far.
      if(_totalAccumAtkCnt > 0) {
        listUi.Refresh(data._slotIdx, data._accumAtk, (float)data._accumAtk / _totalAccumAtk, data._accumAtkCnt, (float)data._accumAtkCnt / _totalAccumAtkCnt);
      }
    } else {
      listUi.gameObject.SetActive(false);
    }
  }
  #endregion

  #region button event handler.
  public void OnClickHelpBt() {
  }

  public void OnClickGiveUpBt() {
    // Any result other than kCancel moves the battle state to BattleResult.
    DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOkCancel, "confirm_give_up", 
        (BtResultType result, object closeData)=> {
          if(result == BtResultType.kCancel) {
            return;
          }

          // 전투 결과로 이동.
          DontDestroySingleton<GameMgr>.Instance.battleStateMgr.SetState(BattleStateIndex.BattleResult);
        });
  }
  #endregion

  #region event handler.
  void HandleEventType(EventMsg evtMsg) {
    GameEventType type = evtMsg._evtType;

    switch(type) {
      case GameEventType.kAttackToTargetEvt: {
        // Only allied attacks (an enemy target) are tallied; an invalid attacker index is ignored.
        bool isEnemy = (bool)evtMsg._params["isEnemy"];
        if(isEnemy == false) {
          return;
        }

        // 누가 어떤 타겟을 공격했는지 알려줌.
        int attacker = (int)evtMsg._params["attacker"];
        int damage = (int)evtMsg._params["damage"];

        if(attacker != ConstHelper.kInvalidValue) {
          RefreshUi(attacker, damage);
        } 
      }
      break;
    }
  }
  #endregion

  /// <summary>
  /// Per-slot running totals. _accumAtk and _accumAtkCnt start at zero, and only RefreshUi
  /// increases them.
  /// </summary>
  class DungeonBattleData {
    public int _slotIdx;
    public int _charId;

    public int _accumAtk;
    public int _accumAtkCnt;

    public DungeonBattleData(int slotIdx, int charId) {
      _slotIdx = slotIdx;
      _charId = charId;
    }
  }
}
