/*
 * Mirrors remote settings into read-only properties and sends analytics events. FetchAsync reads
 * the current values, falling back to "0.0.1" for empty version strings. Each RemoteSettings
 * update rewrites all five properties. The static helpers pack event data into dictionaries and
 * send it through Analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;


public class UnityServiceCtrl
{
    /// <summary>
    /// All five properties are written only by FetchAsync and HandleRemoteUpdate.
    /// </summary>
    public bool IosCouponEnable
    {
        get;
        private set;
    }

    public bool AppClosed
    {
        get;
        private set;
    }

    public string VersionIos
    {
        get;
        private set;
    }

    public string VersionAndroid
    {
        get;
        private set;
    }

    public string IosReviewVersion
    {
        get;
        private set;
    }

    public UnityServiceCtrl()
    {
        // Values that arrive after FetchAsync has read them are applied when they come.
        RemoteSettings.Updated += HandleRemoteUpdate;
    }

    public void FetchAsync()
    {
        Debug.Log("unity remote control");

        // Flags default to false when the key is missing.
        IosCouponEnable = RemoteSettings.GetBool("ios_coupon_enabled", false);
        AppClosed = RemoteSettings.GetBool("app_closed", false);
        VersionAndroid = RemoteSettings.GetString("version_android");

        // An empty or missing version string is replaced with "0.0.1".
        if (string.IsNullOrEmpty(VersionAndroid))
        {
            VersionAndroid = "0.0.1";
        }

        VersionIos = RemoteSettings.GetString("version_ios");

        if (string.IsNullOrEmpty(VersionIos))
        {
            VersionIos = "0.0.1";
        }

        IosReviewVersion = RemoteSettings.GetString("ios_review_version");

        if (string.IsNullOrEmpty(IosReviewVersion))
        {
            IosReviewVersion = "0.0.1";
        }
    }

    private void HandleRemoteUpdate()
    {
        // The same keys are read here, but the version strings are stored as returned, without the
        // "0.0.1" fallback that FetchAsync applies.
        IosCouponEnable = RemoteSettings.GetBool("ios_coupon_enabled", false);
        AppClosed = RemoteSettings.GetBool("app_closed", false);
        VersionAndroid = RemoteSettings.GetString("version_android");
        VersionIos = RemoteSettings.GetString("version_ios");
        IosReviewVersion = RemoteSettings.GetString("ios_review_version");
    }

    public static void CustomEvent(string eventName, Dictionary<string, object> eventData)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);
    }

    public static void CustomAppStateEvent(AppStateType appState)
    {
        // Every app-state event shares the name "app", with the enum member's name stored under
        // "AppStateType".
        var eventname = "app";
        var data = new Dictionary<string, object>();
        data.Add("AppStateType", appState.ToString());
        CustomEvent(eventname, data);
    }

    public static void CustomItemLimitOverEvent(ItemIndex itemIdx, long num, UsePointType type)
    {
        var eventname = "itemLimit";
        var data = new Dictionary<string, object>();
        data.Add("ItemIndex", itemIdx.ToString());
        data.Add("UsePointType", type.ToString());
        // The count is sent as a number, while the enums are sent as their names.
        data.Add("num", num);
        CustomEvent(eventname, data);
    }

    public static void SetUser(string userId)
    {
        // Static, so it does not depend on an instance.
        UnityEngine.Analytics.Analytics.SetUserId(userId);
    }
    
}
