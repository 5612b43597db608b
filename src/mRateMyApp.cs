/*
 * Pays a one-time review reward. On Awake and on each resume from pause, it compares the version
 * saved under kVersionLastRated with the bundle version from PlayerSettings. When they match and
 * the encrypted DidRating flag is still 0, it queues a reward popup through PopupManager, adds
 * 1000 gold and sets the flag.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;

/// <summary>
/// 'Rate my App' handler
/// </summary>

public class mRateMyApp : MonoBehaviour {
	private const string kVersionLastRated = "np-version-last-rated";

    public GameObject PopupManager;
    public GameObject PopupRatingReward;

	bool bPaused;

    public static void ShowRateMyAppDialog()
    {        
        string title = "Title";
        string message = "message";
        string[] buttons = {"Go!", "No", "Later"};
        NPBinding.UI.ShowAlertDialogWithMultipleButtons(title, message, buttons, MultipleButtonsAlertClosed);
    }

	/// <summary>
	/// Receives the pressed button's label, compared with the exact text Go!.
	/// </summary>
	private static void MultipleButtonsAlertClosed(string _buttonPressed)
	{
		if (_buttonPressed.Equals("Go!"))
		{
		}
	}

	void OnApplicationPause(bool pause){
		// Runs only on resume, not when pausing.
		if (false == pause){
			CheckRateMyApp();
		}
	}

    void Awake()
    {
		CheckRateMyApp();
	}

    public void CheckRateMyApp()
    {
        string	version = PlayerSettings.GetBundleVersion();
		string	versionLast = PlayerPrefs.GetString(kVersionLastRated);

		if ( versionLast.Equals(version))
        {         
            int DidRating = EncryptedPlayerPrefs.GetInt("DidRating");
            // The flag is set right after paying, so later resumes and sessions do not pay twice.
            if (DidRating == 0)
            {
                cPopup popup_rating = new cPopup();
                popup_rating.Panel = PopupRatingReward;
                popup_rating.Manager = PopupManager;
                popup_rating.Title = SmartLocalization.LanguageManager.Instance.GetTextValue("Pop.ReviewReward");
                // The popup object carries the reward panel and localized title; PopupManager
                // decides when to show it.
                PopupManager.SendMessage("AddPopup", popup_rating);

                PlayData.AddGold(1000);

                EncryptedPlayerPrefs.SetInt("DidRating", 1);
            }
        }
    }
}
