// Stand-ins for the ad (AdMob plug-in), analytics (Lumos) and in-app billing services. They show no
// ad, send nothing and sell nothing: each call is logged and kept.
using System.Collections.Generic;
using UnityEngine;

public static class AdMobUnityPlugin
{
    public static bool isStarted;
    public static bool isShown;
    public static int cntInterstitial;

    static void Log(string message) { Debug.Log("Ads stand-in: " + message); }

    public static void StartAds(string adUnitId) { isStarted = true; Log("StartAds " + adUnitId); }
    public static void SetPosition(string position) { Log("SetPosition " + position); }
    public static void SetBanner(string banner) { Log("SetBanner " + banner); }
    public static void ShowAds() { isShown = true; Log("ShowAds"); }
    public static void RefreshAd() { Log("RefreshAd"); }
    public static void StartInterstitial(string adUnitId) { cntInterstitial++; Log("StartInterstitial " + adUnitId); }
    public static void HideAds() { isShown = false; Log("HideAds"); }
    public static void StopAds() { isStarted = isShown = false; Log("StopAds"); }
}

public static class LumosAnalytics
{
    public static List<string> events = new List<string>();

    static void Record(string record) { events.Add(record); Debug.Log("Analytics stand-in: " + record); }

    public static void RecordEvent(string eventId, string category) { Record(eventId + ": " + category); }
    public static void RecordEvent(string eventId, string category, bool isUnique) { Record(eventId + ": " + category); }
    public static void RecordEvent(string eventId, float value) { Record(eventId + ": " + value); }
}

/// <summary>Billing answers unpaid: no purchase goes through and nothing is granted.</summary>
public static class AndroidPurchases
{
    public static void StartInAppBilling() { Debug.Log("Billing stand-in: started"); }
    public static void PurchaseItem(string productId) { Debug.Log("Billing stand-in: " + productId + " refused, unpaid"); }
}
