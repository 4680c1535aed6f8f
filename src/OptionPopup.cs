/*
 * An options popup that fills its labels from localized captions, mirrors stored settings in
 * toggles and writes each change back to the shared game data reached through the GameMgr
 * singleton. SetupDialog decides which account and cloud buttons are visible from the game-service
 * connection and the guest flag. Most toggle handlers flip a stored flag first and then re-read
 * the stored value into the toggle, so the toggle follows the data rather than its own click
 * state. Cloud save and load only run after a confirmation popup. The gem-check handler posts
 * inventory counts to the server and, on success, captures a screenshot with the panel hidden and
 * mails it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds on Popup: the base SetupDialog and OnClickBackBt run first in the overrides, and ProcHide
/// and _mainPanel are used from the base.
/// </summary>
public class OptionPopup : Popup
{
	public UILabel _nameLb;
	//kr
	public UILabel _accountInfoLb = null;
	//kr
	public UILabel _couponLb = null;
	//defeatOn/Off
	public UILabel _defeatDispLb = null;
	public UILabel _gradeUpDispLb = null;
	public UILabel _bgmLb;
	public UILabel _seLb;
	public UILabel _explorePushLb;
	//kr
	public UILabel _achievementBtLb = null;
	//all
	public UILabel _leaderboardBtLb = null;
	//kr
	public UILabel _accountConnectBtLb = null;
	//ios
	public UILabel _restoreBtLb = null;
	public UILabel _cloudSaveBtLb = null;
	public UILabel _cloudLoadBtLb = null;
	public UILabel _cafeBtLb;
	public UILabel _paidCheckBtLb;
	public UILabel _versionLb;
	public UILabel _autoCloudSaveBtLb;

	/// <summary>
	/// Each toggle is written only from stored game data, in SetupDialog and in the click handlers.
	/// </summary>
	public UIToggle _defeatDispToggle;
	public UIToggle _gradeUpDispToggle;
	public UIToggle _bgmToggle;
	public UIToggle _seToggle;
	public UIToggle _explorePushToggle = null;
	public UIToggle _autoCloudSaveTogggle;


	/// <summary>
	/// Buttons whose visibility is switched by SetupDialog and OnClickConnectAccountBt.
	/// </summary>
	public GameObject _couponBt = null;
	public GameObject _accountConnectBt = null;
	public GameObject _appleRestoreBt = null;
	public GameObject _cloudSaveBt = null;
	public GameObject _cloudLoadBt = null;

	void Awake()
	{
	}

	public override void Show (PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, System.Action<int, BtResultType, System.Object> finishCb, System.Action<BtResultType, System.Object> closeFinishCb)
	{
		base.Show (dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
	}

	protected override void SetupDialog ()
	{
		base.SetupDialog ();

        // The version caption is a format string whose {0} receives Application.version.
        _versionLb.text = string.Format(ResourceMgr.GetCapt("option_version"), Application.version);
        _nameLb.text = ResourceMgr.GetCapt("etc");

		//kr
		_accountInfoLb.text = ResourceMgr.GetCapt("option_account_info");

		// For Korean the button is labelled as a coupon entry; for other languages the same button
		// becomes language selection, matching the branch in OnClickCouponBt.
		if (DontDestroySingleton<GameMgr>.Instance.langType == LangType.Kr) {
			//kr
			_couponLb.text = ResourceMgr.GetCapt ("option_coupon");
		} else {
			//others
			_couponLb.text = ResourceMgr.GetCapt ("language");
		}
		_defeatDispLb.text = ResourceMgr.GetCapt ("option_defeat_onoff");
		_gradeUpDispLb.text = ResourceMgr.GetCapt ("option_gradeup_onoff");

		_bgmLb.text = ResourceMgr.GetCapt ("option_bgm");
		_seLb.text = ResourceMgr.GetCapt ("option_se");
		//online service
		_achievementBtLb.text = ResourceMgr.GetCapt ("option_achievement");
		_leaderboardBtLb.text = ResourceMgr.GetCapt ("option_leaderboard");
		_explorePushLb.text = ResourceMgr.GetCapt ("option_explore_push");

		//계정연동
		_accountConnectBtLb.text = ResourceMgr.GetCapt ("option_guest_to_account");

		//ios
		_restoreBtLb.text = ResourceMgr.GetCapt ("iap_restore");

		//google, ios
		_cloudSaveBtLb.text = ResourceMgr.GetCapt ("option_cloud_save");
		_cloudLoadBtLb.text = ResourceMgr.GetCapt ("option_cloud_load");
		_cafeBtLb.text = ResourceMgr.GetCapt ("option_cafe");
		_paidCheckBtLb.text = ResourceMgr.GetCapt ("option_question");
		_autoCloudSaveBtLb.text = ResourceMgr.GetCapt ("option_auto_cloud_save");

		// These read the On properties, while the handlers flip the stored Off fields in etcData
		// and then re-read these properties.
		_defeatDispToggle.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.defeatDispOn;
		_gradeUpDispToggle.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.gradeUpDispOn;
		_explorePushToggle.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.explorePushOn;

		// Checked means sound is on, so the stored mute flags are shown inverted.
		_bgmToggle.value = !DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._bgmMute;
		_seToggle.value = !DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._seMute;

		_autoCloudSaveTogggle.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._autoCloudSave;

		// The flag is true when the service is not connected or the account is a guest. A
		// connected guest gives true: the connect button shows, while cloud save, cloud load and
		// auto save are hidden. A connected non-guest gives false and the reverse.
		bool tempConnectAccountFlag = false;
		if (DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.IsConnect() == false || DontDestroySingleton<GameMgr> .Instance.gameInfo.accountInfo.isGuest == true) {
			tempConnectAccountFlag = true;
		}
		//계정연동
		NGUITools.SetActiveSelf (_accountConnectBt, tempConnectAccountFlag);
		NGUITools.SetActiveSelf (_cloudSaveBt, !tempConnectAccountFlag);
		NGUITools.SetActiveSelf (_cloudLoadBt, !tempConnectAccountFlag);
		NGUITools.SetActiveSelf (_autoCloudSaveTogggle.gameObject, !tempConnectAccountFlag);

		// The restore button is hidden here on every platform.
		NGUITools.SetActiveSelf (_appleRestoreBt, false);
	}


	//kr
	public void OnClickAccountInfoBt() {
		SoundMgr.PlayClickSound ();
		DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.AccountInfoPopup, PopupBtType.kOk);
	}

	//kr
	public void OnClickCouponBt() {
		SoundMgr.PlayClickSound ();

		// Uses the same language test as SetupDialog, so the action matches the label shown.
		if (DontDestroySingleton<GameMgr>.Instance.langType == LangType.Kr) {
			DontDestroySingleton<GameMgr>.Instance.igawCtrl.ShowCoupon ();
		} else {
			// Hides this popup with kCancel before the language popup opens.
			OnClickBackBt ();
			DontDestroySingleton<PopupManager>.Instance.ShowPopup (PopupType.LanguagePopup, PopupBtType.kOk);
		}
	}

	public void OnClickDefeatDispBt() {
		SoundMgr.PlayClickSound ();

		// Negates the stored Off flag, then refreshes the toggle from defeatDispOn.
		DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._defeatDispOff = !DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._defeatDispOff;
		_defeatDispToggle.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.defeatDispOn;
	}

	public void OnClickGradeUpDispBt() {
		SoundMgr.PlayClickSound ();

		DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._gradeUpDispOff = !DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._gradeUpDispOff;
		_gradeUpDispToggle.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.gradeUpDispOn;
	}


	public void OnClickExplorePushBt() {
		SoundMgr.PlayClickSound ();

		// Same flip-then-refresh pattern as the display toggles.
		DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._explorePushOff = !DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._explorePushOff;
		_explorePushToggle.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.explorePushOn;

		//noti 취소
		if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.explorePushOn) {
			// Pending local notifications are cancelled only when the push is now off; turning it
			// on schedules nothing here.
			DontDestroySingleton<GameMgr>.Instance.igawCtrl.CancelLocalNotification ();
		}
	}



////옵션
	public void OnClickBgmBt()
	{
		SoundMgr.PlayClickSound ();
		// Passes the negation of the current mute flag through SetBgmMute, then shows the inverse
		// of the new flag.
		DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.SetBgmMute(!DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._bgmMute);
		_bgmToggle.value = !DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._bgmMute;
	}

	public void OnClickSeBt()
	{
		SoundMgr.PlayClickSound ();
		// Same pattern as BGM, through SetSeMute.
		DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.SetSeMute(!DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._seMute);
		_seToggle.value = !DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._seMute;
	}

	//online
	public void OnClickAchievementBt() {
		SoundMgr.PlayClickSound ();

		DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.ShowAchievementsUI ();
	}

	public void OnClickLeaderboardBt() {
		SoundMgr.PlayClickSound ();

		DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.ShowLeaderBoardUI ();
	}

	public void OnClickAutoCloudSaveBt() {
		SoundMgr.PlayClickSound ();

		// Unlike the sound options, this flag is flipped directly on etcData with no setter.
		DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._autoCloudSave = !DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._autoCloudSave;
		_autoCloudSaveTogggle.value = DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._autoCloudSave;

		// The explanatory message appears only when auto save has just been enabled.
		if (_autoCloudSaveTogggle.value) {
			DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup (PopupBtType.kOk, "option_auto_cloud_save_msg");
		}
	}

	public void OnClickCloudSaveBt() {
		// No click sound here. Any result other than kCancel starts the save.
		string msg = ResourceMgr.GetCapt ("cloud_save_msg");
		MsgPopupData popupData = new MsgPopupData (msg, false, false);
		DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.MsgPopup, PopupBtType.kOkCancel, popupData, (result, closeData) => {
			if (result == BtResultType.kCancel) {
				//do nothing
				return;
			} else {
				DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.SaveDataToPlatform (false);
			}
		});
	}

	public void OnClickCloudLoadBt() {
		string msg = ResourceMgr.GetCapt ("cloud_load_msg");
		MsgPopupData popupData = new MsgPopupData (msg, false, false);
		DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.MsgPopup, PopupBtType.kOkCancel, popupData, (result, closeData) => {
			if (result == BtResultType.kCancel) {
				//do nothing
				return;
			} else {
				// The callback gets a success bool. On success the game scene moves only after the
				// user closes the success message; on failure only a message is shown.
				DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.LoadDataFromPlatform (
					(success) => {
						if (success) {
							DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup (PopupBtType.kOk, "cloud_load_success", (msgResult, msgCloseData) => {
								DontDestroySingleton<GameMgr>.Instance.MoveGameScene (ConstHelper.kInvalidValue);
							});
						} else {
							DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup (PopupBtType.kOk, "cloud_load_failed");
						}
					}
				);
			}
		});

	}

	//계정연동
	public void OnClickConnectAccountBt() {
		//guest 상태를 false로 바꾸고, platform으로 로그인.
		//마지막에 true로 바뀌고, 계정연동 버튼이 Hide로 바뀌어야 함.
		DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.accountData._isGuest = false;
		// _isGuest is cleared before Init starts. When Init calls back, the account data is saved
		// locally, the connect button's visibility follows isGuest, and both cloud buttons are
		// shown.
		DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.Init (
			()=>{
				//계정정보 저장
				DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.SaveDataToLocal();
				NGUITools.SetActiveSelf (_accountConnectBt, DontDestroySingleton<GameMgr> .Instance.gameInfo.accountInfo.isGuest);
				NGUITools.SetActiveSelf (_cloudSaveBt, true);
				NGUITools.SetActiveSelf (_cloudLoadBt, true);
			}, DontDestroySingleton<GameMgr>.Instance
		);
	}

	public void OnClickRestoreBt() {
		SoundMgr.PlayClickSound ();

		// Delegates the restore to the game-service controller.
		DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.Restore ();
	}

	public void OnClickCafeBt() {
		SoundMgr.PlayClickSound ();

		// Hands off to GLink's executeHome.
		GLink.sharedInstance().executeHome();
	}

	//google만
	public void OnClickGemCheckBt() {
		SoundMgr.PlayClickSound ();

		// When the service is not connected, the player id and name are sent as the literal
		// "guest".
		string tempGameServicePlayerId = string.Empty;
		string tempGameServicePlayerName = string.Empty;
		if (DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.IsConnect ()) {
			tempGameServicePlayerId = SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.PlayerId;
			tempGameServicePlayerName = SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.Name;
		} else {
			tempGameServicePlayerId = "guest";
			tempGameServicePlayerName = "guest";
		}

		// Sent fields are the user id, the service player id and name, a fixed "google" platform,
		// and the paid, free and consumed paid gem counts as strings. The keys are distinct, so
		// Add does not throw.
		Dictionary<string, string> tempDict = new Dictionary<string, string>();
		tempDict.Add ("usn", DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.userId);
		tempDict.Add ("game_service_player_id", tempGameServicePlayerId);
		tempDict.Add ("game_service_player_name", tempGameServicePlayerName);
		tempDict.Add ("platform", "google");
		tempDict.Add ("paid_gem", DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNumOnly (ItemIndex.GemPaid).ToString());
		tempDict.Add ("free_gem", DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNumOnly(ItemIndex.Gem).ToString());
		tempDict.Add ("consumed_paid_gem", DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.consumedPaidGem.ToString());

		// A non-zero code returns with no screenshot and no mail.
		UnityWeb.Instance.GetProtocol ("item-check", UnityWeb.GetParam(tempDict), ( Dictionary<string, object> dict, int code ) =>
			{
				if(code != 0) {
					return;
				}

				//안보이게
				_mainPanel.alpha = 0.01f;

				// The panel was just set almost transparent. The status text is the user id, a
				// newline, "item/{count}/{consumed}", then " id/pieces/consumed" for every costume
				// of every character. For example, two costumes could give "item/5/2 10/3/1
				// 11/0/0".
				string tempStr = DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.userId+ "\n";
				tempStr += string.Format ("item/{0}/{1}", DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNum (ItemIndex.CostumePiece), DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.consumedCostumePiece);
				for (int i = 0; i < DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList.Count; i++) {
					CharacterData tempCharacterData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.teamData._characterList[i];
					for (int j = 0; j < tempCharacterData._costumes.Count; j++) {
						CostumeData tempCostumeData = tempCharacterData._costumes[j];
						tempStr += string.Format (" {0}/{1}/{2}", tempCostumeData._costumeId, tempCostumeData._pieceCnt, tempCostumeData._consumedPieceCnt);
					}
				}

				UM_ExampleStatusBar.text = tempStr;
				// A coroutine is needed because the capture has to wait for the frame to finish.
				StartCoroutine (PostScreenshot ());			

			} );
	}

	//screenshot
	IEnumerator PostScreenshot() {
		// ReadPixels copies the rendered screen, so the frame has to be complete first.
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		// A full-screen RGB24 texture with no mipmaps.
		Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		// The panel is restored and the status text cleared after capture, so the debug text
		// appears only in the screenshot.
		_mainPanel.alpha = 1.0f;
		UM_ExampleStatusBar.text = string.Empty;

		string finalStr = string.Empty;
		// The body is the question caption, a newline, and the same version line as SetupDialog.
		finalStr = ResourceMgr.GetCapt ("option_question_msg") + "\n" + string.Format (ResourceMgr.GetCapt ("option_version"), Application.version);

		DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.SendMail (ResourceMgr.GetCapt ("title_name"), finalStr, tex);

		// The texture is destroyed right after SendMail returns.
		Destroy( tex );
	}

////back arrow
	public void OnClickBackArrowBt() {
		// The back arrow hides with kOk, while OnClickBackBt hides with kCancel.
		this.ProcHide (BtResultType.kOk);
	}

	protected override void OnClickBackBt ()
	{
		base.OnClickBackBt ();

		// Runs after the base handler.
		ProcHide (BtResultType.kCancel);
	}

	public override void Hide ()
	{
		// Adds nothing to the base Hide.
		base.Hide ();
	}
}
