/*
 * Wraps the plugin for user registration, coupon redemption, session tracking and local push
 * notifications. Coupon results arrive either through the plugin's success and failure callbacks
 * or through HandleIgaworksCouponValidationDidComplete, and all of them go to ProcCouponReward. On
 * success it asks the server for "coupon-reward-state" and grants a reward chosen from the
 * returned campaign name: costume pieces when a costume coupon code matches, otherwise an item
 * picked by keyword, with gems as the default. A server code of 2 makes it retry after five
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IgawCtrl
{
    /// <summary>
    /// GameMgr calls SetUser on every game-scene Init. This flag limits the registration to the
    /// first call.
    /// </summary>
    private bool _initialized = false;

    public IgawCtrl()
    {
    }

    /// <summary>
    /// Static, so it can run without any instance.
    /// </summary>
    public static void InitPlugin()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();

        Debug.Log("InitPlugin ");
    }

    public void SetUser(GameMgr owner, string userId)
    {
        if (_initialized)
        {
            return;
        }

        _initialized = true;
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setUserId(userId);

        // The plugin's coupon hooks are pointed at this instance's private handlers.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.OnSendCouponSucceed = OnSendCouponSucceed;
        IgaworksUnityAOS.IgaworksUnityPluginAOS.OnSendCouponFailed = OnSendCouponFailed;

        IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.initialize();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNotificationIconName("ic_small_filename");

        Debug.Log("SetUser " + userId);
    }

    public void ShowCoupon()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Coupon.showCouponDialog(true);
    }

    public void CheckCoupon(string coupon)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Coupon.checkCoupon(coupon);
    }

    // 구글 플레이에서 쿠폰 표시 코드를 입력하면 이쪽으로 온다.
    private void OnSendCouponSucceed(string msg, int itemKey, string itemName, long quantity)
    {
        // The message, item and quantity passed in are not used. The reward is whatever the server
        // reports in SendCouponReward.
        ProcCouponReward(true);
    }

    // 구글 플레이에서 잘못된 코드넣으면 온다.
    private void OnSendCouponFailed(string msg)
    {
        ProcCouponReward(false);
    }

    // 유니티 axis에서 입력하면 이쪽으로 온다.
    public void HandleIgaworksCouponValidationDidComplete(string result)
    {    
        // Expects at least two comma-separated fields, because both are logged. For "1,xyz" the
        // first field is "1", which counts as success; any other first field is a failure.
        string[] splitCoupon = result.Split(',');
        Debug.Log("IgaworksADSample : HandleIgaworksCouponValidationDidComplete " + splitCoupon[0] + ", " + splitCoupon[1]);
        if (splitCoupon[0] == "1")
        {
            ProcCouponReward(true);
        }
        else
        {
            ProcCouponReward(false);
        }
    }

    private void ProcCouponReward(bool success)
    {
        // A failure shows the "igaw_coupon_failed" popup and makes no server request.
        if (!success)
        {
            DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "igaw_coupon_failed");
            return;
        }

        DontDestroySingleton<PopupManager>.Instance.ShowConnectingPopup(false);
        SendCouponReward();
    }

    /// <summary>
    /// This is the retry path: it shows the connecting popup, waits five seconds and asks again. It
    /// repeats for as long as the server keeps answering 2.
    /// </summary>
    private IEnumerator SendCouponRewardCoroutine()
    {
        DontDestroySingleton<PopupManager>.Instance.ShowConnectingPopup(true);
        yield return new WaitForSeconds(5f);
        SendCouponReward();
    }

    private void SendCouponReward()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The server identifies the player by the account's user id, sent as "usn".
        param.Add("usn", DontDestroySingleton<GameMgr>.Instance.gameInfo.accountInfo.userId);

        UnityWeb web = UnityWeb.Instance;
        web.GetProtocol("coupon-reward-state", UnityWeb.GetParam(param), delegate (Dictionary<string, object> dict, int code)
        {
            DontDestroySingleton<PopupManager>.Instance.HideConnectingPopup();
            // Code 2 schedules a retry. The coroutine runs on GameMgr, because this class is not a
            // MonoBehaviour.
            if (code == 2)
            {
                DontDestroySingleton<GameMgr>.Instance.StartCoroutine(SendCouponRewardCoroutine());
                return;
            }

            // For any other non-zero code, the code is the first format argument to the
            // "coupon_failed" caption.
            if (code != 0)
            {
                string errMsg = string.Format(ResourceMgr.GetCapt("coupon_failed"), code);
                MsgPopupData popupData = new MsgPopupData(errMsg);
                DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, popupData, null);
                return;
            }
            // These casts expect the response to hold a string and a boxed int under these keys.
            string campaignName = (string)dict["CampaignName"];
            int quantity = (int)dict["Quantity"];

            // Campaigns whose name contains "costume" always end in this branch and never fall
            // through to the item rewards.
            if (campaignName.Contains("costume"))
            {
                string costumeId = string.Empty;

                Res.Costume costume = null;
                // Scans costumes in id order. The first one whose coupon code appears in the
                // campaign name is chosen.
                for (int i = 0; i < DontDestroySingleton<ResourceMgr>.Instance.costumeLoader._ids.Count; i++)
                {
                    string id = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader._ids[i];

                    costume = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(id);

                    if (campaignName.Contains(costume._couponCode))
                    {
                        costumeId = id;
                        break;
                    }
                }

                // After the loop, costume is the last entry examined, so the id comparison is what
                // confirms a match. The team must also already hold that character; otherwise the
                // costume failure popup is shown.
                if (costume._id == costumeId && DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(costume._charId) != null)
                {
                    DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.AddCostumePiece(costume._charId, costume._resIdx, quantity);
                    MsgIconPopupData popupData = new MsgIconPopupData(costume._pieceSpName, quantity.ToString(), ResourceMgr.GetCapt("coupon_reward"));
                    DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgIconPopup, PopupBtType.kOk, popupData, null);
                    return;
                }

                MsgPopupData popupDataFailed = new MsgPopupData(ResourceMgr.GetCapt("igaw_coupon_failed_costume"));
                DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgPopup, PopupBtType.kOk, popupDataFailed, null);
                return;
            }

            ItemIndex itemIdx = ItemIndex.None;
            // Keywords are tested in order and the first hit wins, so a name containing both
            // "ability" and "redgrade" gives AbilityUp. A name matching none gives gems.
            if (campaignName.Contains("ability"))
            {
                itemIdx = ItemIndex.AbilityUp;
            }
            else if(campaignName.Contains("redgrade"))
            {
                itemIdx = ItemIndex.RedGrade;
            }
            else if (campaignName.Contains("bluegrade"))
            {
                itemIdx = ItemIndex.BlueGrade;
            }
            else if (campaignName.Contains("greengrade"))
            {
                itemIdx = ItemIndex.GreenGrade;
            }
            else 
            {
                itemIdx = ItemIndex.Gem;
            }

            // The item is granted with the Coupon point type. Its icon is then looked up by the
            // enum's integer value.
            DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.AddItem(itemIdx, quantity, UsePointType.Coupon);
            Res.Item itemData = DontDestroySingleton<ResourceMgr>.Instance.itemLoader.GetData((int)itemIdx);
            MsgIconPopupData data = new MsgIconPopupData(itemData._iconSpName, quantity.ToString(), ResourceMgr.GetCapt("coupon_reward"));
            DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgIconPopup, PopupBtType.kOk, data, null);

        });
    }

    // live-ops
    public void OnApplicationPause(bool pauseStatus)
    {
        // Pausing ends the plugin session. Resuming starts a new session and resumes live ops.
        if (pauseStatus)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
        }
        else
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();
        }
    }

    public void ScheduleLocalNotification(string captId, int waitingSec)
    {
        // The notification is scheduled only when the player's explore push setting is on. It
        // always uses notification id 1.
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.etcInfo.explorePushOn)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(waitingSec, ResourceMgr.GetCapt(captId), 1, true);
        }
    }

    public void CancelLocalNotification()
    {
        // Cancels id 1, the only id ScheduleLocalNotification uses.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(1);
    }
}
