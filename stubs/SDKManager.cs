// A plain stand-in for the ad service: it shows no ad, prints which ad it would show, and tells a rewarded
// ad's callback whether the ad was watched to the end.
using System;
using UnityEngine;

public enum ShowAdType
{
    ChaPing,
    Reward
}

public class SDKManager : MonoBehaviour
{
    public static SDKManager Instance;
    // Set when the user closes a rewarded ad before its end.
    public bool closedEarly;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowAd(ShowAdType type, int index, string log, Action<bool> callback = null)
    {
        Debug.Log("ad: " + type + " " + index + " " + log);
        if (callback != null)
            callback(!closedEarly);
    }
}
