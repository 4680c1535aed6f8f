using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class GameServiceCtrl : IStoreListener
{
	const string kSaveKey = "cloud_save";
	const string kLeaderBoardId = "high_stage";

	VoidCallback _connetFinishCb = null;
	BoolCallback _loadSavedDataFinishCb = null;

	bool _isInitICloud = false;

	 // A Store Controller to initiate purchases from Unity Purchasing.
    IStoreController _store;
    // A extension provider needed to call operation-specific functions from platform stores
    IExtensionProvider _extensions;

	Dictionary<string, string> _productIdDict = new Dictionary<string, string>();

	GameMgr _owner = null;

	float _accumSec = 0;
	bool _autoSave = false;

	bool _restoreMode = false;
	bool _purchasing = false;
	BoolCallback _purchaseFinishCb = null;

	public void Init(VoidCallback finishCb, GameMgr owner)
	{
		_owner = owner;
		Connect(DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.isGuest, finishCb);
	}

	public void Update()
	{
		UpdateCloud();
	}

	public bool IsConnect()
	{
		if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
			return true;

		return false;
	}

	void Connect (bool isGuest, VoidCallback finishCb)
	{
		_connetFinishCb = finishCb;

		if(isGuest)
		{
			if(_connetFinishCb != null)
				_connetFinishCb();

			_connetFinishCb= null;

			return ;
		}
		
		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

		if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
			OnPlayerConnected();
	 	else
		 	UM_GameServiceManager.Instance.Connect();
    }

	void OnPlayerConnected()
	{
		InitIap();
	}

	void OnPlayerDisconnected()
	{
		InitIap();
	}

	public void ScheduleLocalNotification(string captId, int waitingSec)
	{
		if(DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.explorePushOn)
			UM_NotificationController.Instance.ScheduleLocalNotification(ResourceMgr.GetCapt("title_name"), ResourceMgr.GetCapt(captId), waitingSec);
	}

	public void CancelLocalNotification()
	{
		UM_NotificationController.Instance.CancelAllLocalNotifications();
	}

	public void ShowLeaderBoardUI()
	{
		if(!IsConnect())
		{
			ShowAccountConnectNoticePopup();
			return ;
		}

		UM_GameServiceManager.Instance.ShowLeaderBoardUI(kLeaderBoardId);
	}

	public void SubmitScore(int score)
	{
		if(!IsConnect())
			return ;

		UM_GameServiceManager.Instance.SubmitScore(kLeaderBoardId, score, 0);
	}

	public void ShowAchievementsUI()
	{		
		if(!IsConnect())
		{
			ShowAccountConnectNoticePopup();
			return ;
		}

		UM_GameServiceManager.Instance.ShowAchievementsUI();
	}

	public void UnlockAchievement(string id)
	{
		if(!IsConnect())
			return ;

		UM_GameServiceManager.Instance.UnlockAchievement(id);
	}

	public void IncrementAchievement(string id, float percentages)
	{
		if(!IsConnect())
			return ;

		UM_GameServiceManager.Instance.IncrementAchievement(id, percentages);
	}

	public void ShareMedia(string title, string msg, Texture2D tex = null)
	{
		UM_ShareUtility.ShareMedia(title, msg, tex);
	}

	public void SendMail(string title, string msg, Texture2D tex = null)
	{
		UM_ShareUtility.SendMail(title, msg, "support@studio.example", tex);
	}

	public string GetPersistentInternal()
	{
		return null;
    }

    void ShareAndroidImageWithText(string path, string title, string text)
    {
    }

	void ShowAccountConnectNoticePopup()
	{
		DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "platform_login_not_init", null);
	}

	void UpdateCloud() {
		if(IsConnect() == false || SceneManager.GetActiveScene().name != ConstHelper.kGameScene)
			return ;

		if(!DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.etcData._autoCloudSave)
			return ;

		if(_accumSec >= 3600f && DontDestroySingleton<PopupManager>.Instance.ExistPopup() == false)
		{
			_accumSec = 0;
			SaveDataToPlatform(autoSave : true);
		}
		else
		{
			_accumSec += Time.deltaTime;
		}
	}

	public void CheckAndInitICloud()
	{
		if(_isInitICloud)
			return ;
	}

	public void SaveDataToPlatform(bool autoSave)
	{
		if(IsConnect() == false)
		{
			ShowAccountConnectNoticePopup();
			return ;
		}

		_autoSave = autoSave;
		DontDestroySingleton<GameMgr>.Instance.StartCoroutine(MakeScreenShotAndSaveGameData());

		if(!autoSave)
			DontDestroySingleton<PopupManager>.Instance.ShowConnectingPopup(false);
	}

	IEnumerator MakeScreenShotAndSaveGameData()
	{
		yield return new WaitForEndOfFrame();

		var saveData = DontDestroySingleton<GameMgr>.Instance.gameInfo.TranslateSaveData();

		int width = 128;
		int height = 128;

		Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenshot.Apply();

		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
		GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(kSaveKey, string.Empty, screenshot, saveData, 0);

		UnityEngine.Object.Destroy(screenshot);
	}

	public void LoadDataFromPlatform(BoolCallback finishCb)
	{
		if(IsConnect() == false)
		{
			ShowAccountConnectNoticePopup();
			return ;
		}

		_loadSavedDataFinishCb = finishCb;

		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(kSaveKey);

		DontDestroySingleton<PopupManager>.Instance.ShowConnectingPopup(false);
	}



    private void ActionGameSaveResult(GP_SpanshotLoadResult result) {
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;

		if(!result.IsSucceeded) 
		{
			AndroidMessage.Create("Game Save Result", "Games Save Failed");
		}

		if(!_autoSave)
			DontDestroySingleton<PopupManager>.Instance.HideConnectingPopup();
	}


	private void ActionConflict(GP_SnapshotConflict result) {
		Debug.Log("Conflict Detected: ");
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;


		GP_Snapshot mSnapshot = result.Snapshot;
		GP_Snapshot mConflictingSnapshot = result.ConflictingSnapshot;

		//By default let's resolve in faviour of most resend save	

		GP_Snapshot resolvedSnapshot = mSnapshot;

		if(mSnapshot.meta.LastModifiedTimestamp < mConflictingSnapshot.meta.LastModifiedTimestamp) 
		{
			resolvedSnapshot = mConflictingSnapshot;
		} 

		result.Resolve (resolvedSnapshot);

		if(!_autoSave)
			DontDestroySingleton<PopupManager>.Instance.HideConnectingPopup();
	}

	private void ActionGameSaveLoaded(GP_SpanshotLoadResult result) {
		bool bSucceed = false;

		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;

		if(result.IsSucceeded) 
		{
			if(!string.IsNullOrEmpty(result.Snapshot.stringData))
			{
                DontDestroySingleton<GameMgr>.Instance.gameInfo.SyncClouadData(result.Snapshot.stringData);            
            }

			bSucceed = true;
		} 
		else 
		{
			AndroidMessage.Create("Fail", "Game Saves Load failed");
		}

		DontDestroySingleton<PopupManager>.Instance.HideConnectingPopup();

		if(_loadSavedDataFinishCb != null)
			_loadSavedDataFinishCb(bSucceed);
	}

	void InitIap()
	{
		if(IsIapInit())
			return ;

		if(DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.isGuest) // 게스트에서 여기는 못들어온다. 만약을 위해서
			return ;

		_productIdDict.Clear();

		// Create builder with product definitions (products can be added
        // directly here with additional store-specific properties).
        var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance());

        // 게임 아이디로 만들었던 상품 카달로그 불러오기
        var catalog = ProductCatalog.LoadDefaultCatalog(); 

        // 아이디는 모두 등록해둔 상품id와 플랫폼별 실제등록 id로 구분된다.
        
        foreach(ProductCatalogItem p in catalog.allProducts) {
        // allStoreIDs can be used to get a string with the Product's ID for the store, where it differs from the Product's ID.
			if (p.allStoreIDs.Count > 0) {
				var ids = new IDs();
				foreach (var id in p.allStoreIDs)
				{
					ids.Add(id.id, id.store);

					if(id.store == "GooglePlay")
						_productIdDict.Add(p.id, id.id);
				}

				builder.AddProduct(p.id, p.type, ids);
			}else{
				builder.AddProduct(p.id, p.type);
			}
        }

        // Call returns asynchronously with callbacks:
        // If initialization fails, OnInitializeFailed() will be called.
		// If  initialization succeeds, OnInitialized() will be called.
        UnityPurchasing.Initialize(this, builder);
	}

	public bool IsIapInit()
	{
		return _store != null && _extensions != null;
	}
    
    //
	// IStoreListener
	//

	/// <summary>
	/// Called when IAP is initialized.
	/// </summary>
    public void OnInitialized(IStoreController store, IExtensionProvider extentions)
	{
        _store = store;
        _extensions = extentions;
			
		if(_connetFinishCb != null)
		{
			_connetFinishCb();
			_connetFinishCb = null;
		}
	}

	/// <summary>
	/// Called when IAP fails to initialize.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				UM_ExampleStatusBar.text = "Iap OnInitializeFailed InitializationFailureReason.AppNotKnown";
                break;
            case InitializationFailureReason.PurchasingUnavailable:      
				// Ask the user if billing is disabled in device settings.
				Debug.Log("Billing disabled!");
				UM_ExampleStatusBar.text = "Iap OnInitializeFailed InitializationFailureReason.PurchasingUnavailable";
				break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
				UM_ExampleStatusBar.text = "Iap OnInitializeFailed InitializationFailureReason.NoProductsAvailable";
                break;
		}
	}
 
	/// <summary>
	/// 결재 완료
	/// </summary>
	///
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
		if(_restoreMode)
		{
			// 게임 상품 테이블
			var purchaseShopRes = DontDestroySingleton<ResourceMgr>.Instance.shopLoader.GetData(e.purchasedProduct.definition.id);

			if(purchaseShopRes._productType == ShopProductType.RemoveBanner && IsReceiptValid(e.purchasedProduct))
			{
				DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.PurchaseProduct(purchaseShopRes._id);
			}

			// NOTE 소모성 물품 복원의 경우에는 일단 소진되기 전에나 복원이 되나 일단 제작된 게시는 puchase 실패시 메시지만 출력하기로 되어있으니 제외
		}
		else 
		{	
			// 결재 승인 OK
			string productID = string.Empty;
			string transactionID = string.Empty;

			bool allow = true;

			var validator = new CrossPlatformValidator(
				GooglePlayTangle.Data(),
				AppleTangle.Data(),
				Application.identifier
			);

			try 
			{
				var purchaseReceiptList = validator.Validate(e.purchasedProduct.receipt);

				// For informational purposes, we list the receipt(s)
        		Debug.Log("Receipt is valid. Contents:");

                for(int i = 0;i < purchaseReceiptList.Length;++i)
                {
                    // 만약 하나만 처리할 거면 아래처럼
                    if(e.purchasedProduct.transactionID == purchaseReceiptList[i].transactionID) {
                        productID = purchaseReceiptList[i].productID;
						transactionID = purchaseReceiptList[i].transactionID;
                    }

					// NOTE 만약 miss save 에 있고 현재 구매를 한게 아니면서 그 구매 기록이 miss save 와 같을 경우에만 처리한다. 
					if(!_purchasing && SaveMgr.ExistValue("purchase_miss"))
					{
						string missPurchaseKey = SaveMgr.LoadString("purchase_miss");

						if(_productIdDict[missPurchaseKey] == productID) 
						{
							var purchaseShopRes = DontDestroySingleton<ResourceMgr>.Instance.shopLoader.GetData(missPurchaseKey);

							// 미구매(소모성이 아닐 경우)라서 최신화에 따라 miss save 외에는 구매(상품 구매)로 잡히지 않았을 것
							if(!purchaseShopRes._isConsume)
							{
								DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.PurchaseProduct(purchaseShopRes._id);
							}

							// miss save 패치 상품 적용 // NOTE 단, purchase 실패에 따른 패치의 경우 miss 저장이 되지 않는다는 점에 주의
							if(purchaseShopRes._costumeId != ConstHelper.kInvalidValue)
							{
								var costumeRes = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(purchaseShopRes._costumeId);
								DontDestroySingleton<GameMgr>.Instance.gameInfo.AddCostumePieceByShop(costumeRes._charId, 
								purchaseShopRes._costumeId, purchaseShopRes._costumePieceValue);
							}


							if(purchaseShopRes._productType == ShopProductType.Item)
							{
								DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.AddItem(purchaseShopRes._buyItemIndex, 
								purchaseShopRes._buyItemValue, UsePointType.Shop);
							}

							string txt = string.Format(ResourceMgr.GetCapt("iap_purchase_miss_restored"), ResourceMgr.GetCapt(purchaseShopRes._nameCaptId));
							DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, new MsgPopupData(txt), null);

							SaveMgr.DeleteValue("purchase_miss");
						}
					}
                }
				
			}
			catch (IAPSecurityException) 
			{
				Debug.Log("Invalid receipt, not unlocking content");
				allow = false;
			}


			// You should unlock the content here.
			if(allow)
			{
				OnPurchaseSuccess(productID, transactionID);
			}
		}

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

	/// <summary>
	/// Called when a purchase fails.
	/// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
		DontDestroySingleton<PopupManager>.Instance.HideConnectingPopup();

		string txt = string.Format(ResourceMgr.GetCapt("iap_purchase_failed"), i.definition.id, p.ToString());

		DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, new MsgPopupData(txt), 
		(BtResultType temp, object closeData)=>
		{
			// 유저가 한번 구입한 상품이라고 판단했을 경우에만 알림 최고 토스트 메시지 출력
			if(p == PurchaseFailureReason.DuplicateTransaction) 
			{
				var purchaseShopRes = DontDestroySingleton<ResourceMgr>.Instance.shopLoader.GetData(i.definition.id);

				if(purchaseShopRes._isConsume)
					return ;

				if(purchaseShopRes._productType == ShopProductType.RemoveBanner && IsReceiptValid(i))
				{
					DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.PurchaseProduct(purchaseShopRes._id);

					DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "iap_google_restore", null);
				}
			}
		});


		_purchaseFinishCb(false);
		_purchasing = false;
	}

	bool IsReceiptValid(Product product)
	{
		if(product == null || !product.hasReceipt)
			return false;

		var validator = new CrossPlatformValidator(
			GooglePlayTangle.Data(),
			AppleTangle.Data(),
			Application.identifier
		);

		try
		{
			validator.Validate(product.receipt);
			return true;
		}
		catch (IAPSecurityException)
		{
			Debug.Log("Invalid receipt, not unlocking content");
			return false;
		}
	}

	public void OnPurchaseSuccess(string productID, string transactionID)
	{
		DontDestroySingleton<PopupManager>.Instance.HideConnectingPopup();

		// 서버(최초 인증 서버) 게임 서비스 아이디 등록 처리! --> google 에서 준 productID, transaction 보내주기
		var param = new Dictionary<string, string>();
		param.Add("usn", DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.userId);

		string gameServicePlayerId = string.Empty;
		string gameServicePlayerName = string.Empty;

		if(DontDestroySingleton<GameMgr>.Instance.gameServiceCtrl.IsConnect())
		{
			gameServicePlayerId = UM_GameServiceManager.Instance.Player.PlayerId;
			gameServicePlayerName = UM_GameServiceManager.Instance.Player.Name;
		}
		else 
		{
			gameServicePlayerId = "guest";
			gameServicePlayerName = "guest";
		}

		param.Add("game_service_player_id", gameServicePlayerId);

		param.Add("game_service_player_name", gameServicePlayerName);


		#if UNITY_ANDROID
		param.Add("platform", "google");
		#elif UNITY_IOS
		param.Add("platform", "apple");
		#endif

		param.Add("product_id", productID);
		param.Add("transaction_id", transactionID);

		UnityWeb.Instance.GetProtocol("iap", UnityWeb.GetParam(param), (Dictionary<string, object> dict, int code)=>
		{
			if(code != 0)
			{
				MsgPopupData popupData = new MsgPopupData(string.Format(ResourceMgr.GetCapt("iap_purchase_to_server_failed"), code), false, false);
				DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, popupData);

				return ;
			}

			if(_purchaseFinishCb != null)
			{
				// 혹시 서버에서 처리가 되지 않았을 때 로컬 서버에서 처리를 해주는데 이때 아이템을 우겨 넣었을 때 그게 남아 서버 통신과 겹치게 되면 문제가 발생하니 이 경우 삭제 시킴
				if(SaveMgr.ExistValue("purchase_miss"))
				{
					// 성공했으니 문이 처리할 수 있도록 이전 구입 정보 삭제
					SaveMgr.DeleteValue("purchase_miss");
				}

				_purchasing = false;
				_purchaseFinishCb(true); //성공
				_purchaseFinishCb = null;
			}
		});
	}

	public void Purchase(string productId, BoolCallback finishCb)
	{
		if(DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.isGuest)
		{
			DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "iap_purchase_guest", null);
			finishCb(false);
			return ; 
		}

		if(!IsIapInit())
		{
			DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "iap_not_init", null);
			finishCb(false);
			return ; 
		}

		var shopRes = DontDestroySingleton<ResourceMgr>.Instance.shopLoader.GetData(productId);

		if(shopRes._costumeId == ConstHelper.kInvalidValue)
		{
			PuchaseNext(productId, finishCb);
		}
		else 
		{
			MsgPopupData popupData = new MsgPopupData(ResourceMgr.GetCapt("iap_warning_package_product"), false, false);
			DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgTogglePopup, PopupBtType.kOkCancel, popupData, 
					(BtResultType temp, object closeData)=> {

				if(temp == BtResultType.kCancel)
					return ;

				PuchaseNext(productId, finishCb);
			});
		}
	}

	void PuchaseNext(string productId, BoolCallback finishCb)
	{
		MsgPopupData popupData = new MsgPopupData(ResourceMgr.GetCapt("iap_warning"), false, false);
		DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOkCancel, popupData, 
					(BtResultType temp, object closeData)=> {
			
			if(temp == BtResultType.kCancel)
				return ;

			DontDestroySingleton<PopupManager>.Instance.ShowConnectingPopup(false);

			_purchaseFinishCb = finishCb;
			_store.InitiatePurchase(productId);

			// 만약 실패하지 않은 이상 아래의 저장 정보가 남아있을 경우에는 최신화 불러올 때 처리한다.
			SaveMgr.SaveString("purchase_miss", productId);
			_purchasing = true;
		});
	}

	public void Restore()
	{
		if(!IsIapInit())
		{
			DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "iap_not_init", null);
			return ;
		}

		_restoreMode = true;

		_extensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) =>
			{
				if(result)
				{
					_restoreMode = false;

					DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "iap_restore_complete", 
						(BtResultType temp, object closeData) => 
					{
						DontDestroySingleton<GameMgr>.Instance.MoveGameScene(ConstHelper.kInvalidValue);
					});
				}
				else 
				{
					_restoreMode = false;

					DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "iap_restore_failed", null);
				}
			});
	}

	public void RetrieveDeviceGoogleAccounts(VoidCallback finishCb)
	{
	}

	void ActionAvailableDeviceAccountsLoaded(List<string> accounts)
	{
	}

	public bool CheckAvailableNextStepByMultiAccounts(string captId)
	{
		bool isAvailable = true;

		return isAvailable;
	}
}
