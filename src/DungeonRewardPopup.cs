/*
 * Shows the rewards earned from one dungeon, stage reward or explore entry, picked by the popup
 * data's loader type, plus an optional costume-piece block. SetupDialog collects parallel lists of
 * item indices and counts from the matching resource, fills the reward slots in order and hides
 * the unused ones. The description label shows the captioned _desc, or the owned costume-piece
 * count when the character is in the team. When _autoClose is set, Update closes the popup with
 * kOk after ten seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonRewardPopup : Popup
{
    public UILabel                   _nameLb; // Reward
    public UILabel                   _descLb;
    public UILabel                   _okLb;
    public UILabel                   _costumePieceNameLb;
    public UILabel                   _costumePeiceRewardLb;
    public UISprite                  _costumePieceSp;
    public GameObject                _costumePieceUi;
    
    public UILabel[] _rewardLbs;
    public UISprite[] _rewardSps;

    /// <summary>
    /// Set in Show through an `as` cast and read throughout SetupDialog and Update.
    /// </summary>
    private RewardPopupData _popupData;

    /// <summary>
    /// Time counted toward the auto close; SetupDialog resets it to zero each time the dialog is
    /// set up.
    /// </summary>
    private float _accumSec;
    /// <summary>
    /// Auto-close delay in seconds, set to 10 in SetupDialog.
    /// </summary>
    private float _closedSec;

    private void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt
                              , PopupData popupData, System.Action<int, BtResultType, object> finishCb = null
                              , System.Action<BtResultType, object> closeFinishCb = null)
    {
        _popupData = popupData as RewardPopupData;

        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();
        _nameLb.text = ResourceMgr.GetCapt("earned_reward");

        _accumSec = 0.0f;
        _closedSec = 10.0f;

        // Both lists are filled by whichever branch below matches _loaderType, and entry i of one
        // pairs with entry i of the other.
        List<int> rewardIndices = null;
        List<int> rewardCounts = null;

        if(_popupData._loaderType == Res.LoaderType.kDungeonLoader)
        {
            Res.Dungeon dungeonData = DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(_popupData._id);

            rewardIndices = dungeonData._rewardItemIndices;
            rewardCounts = dungeonData._rewardItemCounts;
        }
        else if (_popupData._loaderType == Res.LoaderType.kStageRewardLoader)
        {
            Res.StageReward stageRwdData = DontDestroySingleton<ResourceMgr>.Instance.stageRewardLoader.GetData(_popupData._id);

            rewardIndices = stageRwdData._rewardItemIndices;
            rewardCounts = stageRwdData._rewardItemCounts;
        }
        else if(_popupData._loaderType == Res.LoaderType.kExploreLoader)
        {
            Res.Explore exploreData = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(_popupData._id);

            // An explore entry has a single reward. Its count comes from
            // MathFunc.CalcExploreReward, using the reward item, the base count and the grade of
            // the team character _charId.
            rewardIndices = new List<int>();
            rewardIndices.Add((int)exploreData._rewardItemIndex);

            rewardCounts = new List<int>();

            CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_popupData._charId);

            int rewardCount = MathFunc.CalcExploreReward(exploreData._rewardItemIndex, exploreData._rewardCount, charData._grade);

            rewardCounts.Add(rewardCount);
        }

        for(int i = 0; i < _rewardSps.Length; i++)
        {
            // Slots beyond the number of rewards are hidden. rewardCounts needs at least as many
            // entries as rewardIndices.
            if (rewardIndices.Count > i)
            {
                NGUITools.SetActiveSelf(_rewardSps[i].gameObject, true);

                // The enum form is used only for the relic adjustment; the item lookup uses the
                // raw int.
                ItemIndex itemIdx = (ItemIndex)rewardIndices[i];
                Res.Item itemData = DontDestroySingleton<ResourceMgr>.Instance.itemLoader.GetData(rewardIndices[i]);

                _rewardSps[i].spriteName = itemData._iconSpName;

                int itemCount = rewardCounts[i];

                // The count is raised through relics unless the caller set _excludeRelic. The
                // final number goes through MathFunc.CalcNumber into the kPlusValue format.
                if(!_popupData._excludeRelic)
                {
                    itemCount = CommonUtil.GetItemCountWithRelic(itemIdx, rewardCounts[i]);
                }

                _rewardLbs[i].text = string.Format(ConstHelper.kPlusValue, MathFunc.CalcNumber(itemCount));
            }
            else
            {
                NGUITools.SetActiveSelf(_rewardSps[i].gameObject, false);
            }
        }

        // _desc is a caption id, not display text, and an empty one hides the label.
        if(!string.IsNullOrEmpty(_popupData._desc))
        {
            NGUITools.SetActiveSelf(_descLb.gameObject, true);
            _descLb.text = ResourceMgr.GetCapt(_popupData._desc);
        }
        else
        {
            NGUITools.SetActiveSelf(_descLb.gameObject, false);
        }
        _okLb.text = ResourceMgr.GetCapt("ok"); // "Ok";

        // The costume block appears only when a valid costume id was given.
        bool activeCostumeUi = _popupData._costumeId != ConstHelper.kInvalidValue;
        NGUITools.SetActiveSelf(_costumePieceUi, activeCostumeUi);

        if(activeCostumeUi)
        {
            Res.Costume costumeData = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(_popupData._costumeId);
            Res.Character charData = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(costumeData._charId);
            
            _costumePieceSp.spriteName = costumeData._pieceSpName;
            _costumePieceNameLb.text = string.Format("{0} {1}({2})",
                                                 ResourceMgr.GetCapt(costumeData._nameCaptId),
                                                 ResourceMgr.GetCapt("costume_piece"),
                                                 ResourceMgr.GetCapt(charData._nameCaptId));
            _costumePeiceRewardLb.text = string.Format(ConstHelper.kPlusValue, _popupData._costumePieceCount);

            CharacterData teamCharData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(costumeData._charId);
            // When the costume's character is owned, this overrides any _desc text with the
            // current piece count, and shows the label even if _desc was empty.
            if(teamCharData != null)
            {
                NGUITools.SetActiveSelf(_descLb.gameObject, true);
                _descLb.text = string.Format("{0} : {1}", ResourceMgr.GetCapt("costume_piece_count"), teamCharData.GetCostumePieceCount(_popupData._costumeId));
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Without _autoClose the popup stays open until a button closes it.
        if(!_popupData._autoClose)
        {
            return;
        }

        // Example: at about 60 frames per second, deltaTime is roughly 0.0167, so _accumSec passes
        // 10 after about 600 frames.
        if (_accumSec < _closedSec)
        {
            _accumSec += Time.deltaTime;
        }

        if(_accumSec >= _closedSec)
        {
            ProcHide(BtResultType.kOk);
            // The timer is reset after requesting the close, so another close needs a further ten
            // seconds.
            _accumSec = 0.0f;
        }
    }

    public void OnClickOk()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kOk);
    }

    /// <summary>
    /// The back button reports kOk here, the same result as the OK button.
    /// </summary>
    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        ProcHide(BtResultType.kOk);
    }
}
