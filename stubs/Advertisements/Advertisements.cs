// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that can't be had here: an ad
// is always ready, and showing one prints that it was shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show()
        {
            System.Console.WriteLine("[Ads] an ad was shown");
        }
    }
}
