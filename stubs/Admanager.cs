// A plain stand-in for the ad service: it shows no ad and prints which one was asked for. Like
// AllMissionsTimes, the first instance outlives scene loads.
using UnityEngine;

public class Admanager : MonoBehaviour
{
    public static Admanager instance;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this);
        }
    }

    public void ShowRewardedAd()
    {
        print("ad: rewarded");
    }

    public void ShowInterstitialAd()
    {
        print("ad: interstitial");
    }
}
