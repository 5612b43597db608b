using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows an ad through the ad service when one is ready.
/// </summary>
public class mUnityAds : MonoBehaviour
{
    public static void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
}
