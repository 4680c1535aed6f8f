/*
 * Shows one dungeon entry in the dungeon list popup and starts a battle from it. Refresh looks up
 * the dungeon table row and branches on _isSpecial. Normal dungeons show fixed item rewards,
 * costume piece rewards and the table's enemy list. Special dungeons show a reward-info button and
 * take their enemies from the game's current dungeon enemy info. OnClickBattleBt checks party
 * placement before moving to the game scene: a normal dungeon needs at least one placed character,
 * and a special one needs exactly 12 across the three team placements.
 */
using UnityEngine;

/// <summary>
/// 던전 리스트 UI
/// </summary>
public class DungeonListUi : MonoBehaviour
{
    public UILabel _nameLb;
    public UILabel _lvLb;
    public UILabel _randomRewardTitleLb;
    public UILabel _randomRewardCountLb;
    public UILabel _battleBtLb;
    public UILabel _specialRewardInfoBtLb;
    public UISprite _iconSp;
    public UISprite _frameSp;
    public UISprite[] _enemyIconSps;
    public UISprite[] _rewardIconSps;
    public UISprite[] _rewardCostumeIconSps;
    public UILabel[] _rewardCountLbs;
    public UIButton _buyBt;
    public GameObject _normalRewardUi;
    public GameObject _specialRewardInfoBt;

    /// <summary>
    /// The only state kept; SetInfo does not store the owner popup.
    /// </summary>
    int _dungeonId;

    void Start()
    {
        // Refresh reads _dungeonId, so the row is drawn again when Unity calls Start.
        Refresh();
    }

    /// <summary>
    /// 정보 셋
    /// </summary>
    public void SetInfo(DungeonListPopup owner, int dungeonId)
    {
        _dungeonId = dungeonId;
        Refresh();
    }

    /// <summary>
    /// UI 갱신
    /// </summary>
    public void Refresh()
    {
        Res.Dungeon data = DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(_dungeonId);

        System.Collections.Generic.List<int> enemies = null;

        // The normal reward block and the special reward button are shown exclusively, based on
        // the same flag.
        NGUITools.SetActiveSelf(_normalRewardUi, !data._isSpecial);
        NGUITools.SetActiveSelf(_specialRewardInfoBt, data._isSpecial);

        // 일반 던전이라면
        if (!data._isSpecial)
        {
            UpdateNormalRewardUi(data);
            enemies = data._enemies;
        }
        else
        {
            UpdateSpecialRewardUi();
            // Enemies for a special dungeon come from the current runtime enemy info, not from the
            // table.
            enemies = DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.enemies;
        }

        // The enemy list is indexed for each icon slot, so it needs at least as many entries as
        // there are icons; kInvalidValue marks an empty slot, and its icon is hidden.
        for (int i = 0; i < _enemyIconSps.Length; ++i)
        {
            int charId = enemies[i];

            // 비어있지 않을 경우
            if(charId != ConstHelper.kInvalidValue)
            {
                NGUITools.SetActiveSelf(_enemyIconSps[i].gameObject, true);

                Res.Character charData = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
                // Each enemy icon shows the sprite of the enemy's element, not a portrait.
                Res.Element eleData = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charData._elementId);

                _enemyIconSps[i].spriteName = eleData._elementSpName;
            }
            else
            {
                NGUITools.SetActiveSelf(_enemyIconSps[i].gameObject, false);
            }
        }

        _frameSp.spriteName = data._frameSpName;
        // A recommended level of kInvalidValue is shown as "ALL".
        _lvLb.text = string.Format(ResourceMgr.GetCapt("recommand_lv_value"), (data._recommandLv == ConstHelper.kInvalidValue) ? "ALL" : data._recommandLv.ToString());
        _nameLb.text = ResourceMgr.GetCapt(data._nameCaptId);
        _battleBtLb.text = ResourceMgr.GetCapt("battle");
    }

    /// <summary>
    /// 일반 보상 UI 갱신
    /// </summary>
    void UpdateNormalRewardUi(Res.Dungeon resData)
    {
        // Slots beyond the reward count are hidden; 2 rewards in 4 slots show only the first two.
        for (int i = 0; i < _rewardIconSps.Length; ++i)
        {
            // ItemIndex 가 있을 경우
            if (resData._rewardItemIndices.Count > i)
            {
                NGUITools.SetActiveSelf(_rewardIconSps[i].gameObject, true);

                Res.Item itemData = DontDestroySingleton<ResourceMgr>.Instance.itemLoader.GetData(resData._rewardItemIndices[i]);
                _rewardIconSps[i].spriteName = itemData._iconSpName;

                ItemIndex idx = (ItemIndex)resData._rewardItemIndices[i];
                // The table count is passed through CommonUtil.GetItemCountWithRelic before it is
                // shown.
                int count = CommonUtil.GetItemCountWithRelic(idx, resData._rewardItemCounts[i]);
                _rewardCountLbs[i].text = string.Format(ConstHelper.kPlusValue, MathFunc.CalcNumber(count));
            }
            else
            {
                NGUITools.SetActiveSelf(_rewardIconSps[i].gameObject, false);
            }
        }

        for (int i = 0; i < _rewardCostumeIconSps.Length; ++i)
        {
            // 코스튬 ID 가 있을 경우
            if (resData._rewardCostumeIds.Count > i)
            {
                NGUITools.SetActiveSelf(_rewardCostumeIconSps[i].gameObject, true);

                Res.Costume costumeData = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(resData._rewardCostumeIds[i]);
                // Costume rewards are shown with the costume's piece sprite.
                _rewardCostumeIconSps[i].spriteName = costumeData._pieceSpName;
            }
            else
            {
                NGUITools.SetActiveSelf(_rewardCostumeIconSps[i].gameObject, false);
            }
        }

        _randomRewardTitleLb.text = ResourceMgr.GetCapt("random_reward");
        // The random reward line shows the dungeon's costume piece count.
        _randomRewardCountLb.text = string.Format(ConstHelper.kPlusValue, resData._rewardCostumePieceCount);
    }

    /// <summary>
    /// 스페셜 보상 UI 갱신
    /// </summary>
    void UpdateSpecialRewardUi()
    {
        _specialRewardInfoBtLb.text = ResourceMgr.GetCapt("reward_info");
    }

    /// <summary>
    /// 배틀 버튼 클릭
    /// </summary>
    public void OnClickBattleBt()
    {
        SoundMgr.PlayClickSound();

        Res.Dungeon resData = DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(_dungeonId);

        // 일반 던전
        if (!resData._isSpecial)
        {
            // 배치 된 캐릭터가 하나라도 있다면
            System.Collections.Generic.List<int> placements = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._dungeonPlacements;
            // Any single placed character is enough for a normal dungeon.
            bool isNonePlacement = true;

            for (int i = 0; i < placements.Count; ++i)
            {
                if (placements[i] != ConstHelper.kInvalidValue)
                {
                    isNonePlacement = false;
                    break;
                }
            }

            // With nothing placed, the click does nothing and no message is shown.
            if (!isNonePlacement)
            {
                DontDestroySingleton<GameMgr>.Instance.MoveGameScene(_dungeonId);
            }
        }
        // 보스 던전
        else
        {
            int placedCount = 0;

            // Counts every non-empty slot across all of the three-team placements.
            for (int i = 0; i < DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.threeTeamPlacements.Count; ++i)
            {
                PlacementData placements = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.threeTeamPlacements[i];

                for(int j = 0; j < placements._placementCharacterList.Count; ++j)
                {
                    if(placements._placementCharacterList[j] != ConstHelper.kInvalidValue)
                    {
                        placedCount++;
                    }
                }
            }

            // Exactly 12 placed characters are required; any other count shows the
            // not-enough-heroes popup instead.
            if(placedCount == 12)
            {
                DontDestroySingleton<GameMgr>.Instance.MoveGameScene(_dungeonId);
            }
            else
            {
                DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "not_enough_hero_in_party", null);
            }
        }
    }

    /// <summary>
    /// 스페셜 보상 인포 버튼 클릭
    /// </summary>
    public void OnClickSpecialRewardInfoBt()
    {
        Res.Dungeon resData = DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(_dungeonId);
        // The popup receives the dungeon's _resIdx as its only data.
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.SpecialDgRewardInfoPopup, PopupBtType.kOk, new OnlyIdxPopupData(resData._resIdx), null);
    }
}
