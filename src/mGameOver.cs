/*
 * Runs the game-over screen. Start hides the score info, the best tag and three reward buttons
 * with their contents, then 0.1 s later ShowProcedure shows them, each shifted 1800 units along
 * its x axis. OnEnable runs on every activation, and on the first one before Start. It fills in
 * the records, queues new-character popups for milestones crossed, unlocks qualifying characters,
 * tells BonusItem to refresh, and may show an ad or a review prompt. OnGiftButton pays the timed
 * gift once its timer has run out.
 */
using UnityEngine;
using System.Collections.Generic;

using SmartLocalization;
using DG.Tweening;
using UnityEngine.UI;

public class mGameOver : MonoBehaviour
{

	public GameObject PopupManager;
	public RectTransform PopupRewardGift;
	public RectTransform PopupNewChr;

	public Transform ShopController;

	public GameObject CoinValueText;
	public Text BestRecordText;
	public Text ThisTimeRecordText;

	//Procedure Anim
	public GameObject ScoreInfo;
	public GameObject BestTag;
	public GameObject GetFreeCoinButton;
	public GameObject GetGiftButton;
	public GameObject GetBonusButton;

	public GameObject GetFreeCoinButtonChild;
	public GameObject GetGiftButtonChild;
	public GameObject GetBonusButtonChild;

	public bool isRunnedAd;

	void Start ()
	{
		ScoreInfo.SetActive (false);
		BestTag.SetActive (false);
		GetFreeCoinButton.SetActive (false);
		GetGiftButton.SetActive (false);
		GetBonusButton.SetActive (false);

		GetFreeCoinButtonChild.SetActive (false);
		GetGiftButtonChild.SetActive (false);
		GetBonusButtonChild.SetActive (false);

		Invoke ("ShowProcedure", 0.1f);
	}

	//For StartProcedure Anim
	void ShowProcedure () {
		//Result
		ScoreInfo.SetActive (true);
		if (PlayData.IsThisTimeBest) {
			BestTag.SetActive (true);
		}

		//Buttons1
		GetFreeCoinButton.transform.Translate (-1800, 0, 0);
		GetGiftButton.transform.Translate (-1800, 0, 0);
		GetBonusButton.transform.Translate (-1800, 0, 0);
		GetFreeCoinButton.SetActive (true);
		GetGiftButton.SetActive (true);
		GetBonusButton.SetActive (true);


		//Buttons2 (child contents)
		GetFreeCoinButtonChild.transform.Translate (-1800, 0, 0);
		GetGiftButtonChild.transform.Translate (-1800, 0, 0);
		GetBonusButtonChild.transform.Translate (-1800, 0, 0);
		GetFreeCoinButtonChild.SetActive (true);
		GetGiftButtonChild.SetActive (true);
		GetBonusButtonChild.SetActive (true);

	}
	private void OnEnable ()
	{
		// The ScrollRectSnap prefab array serves as the character catalogue, and each item carries
		// CharacterData with its unlock requirements.
		var scripScrollRect = ShopController.gameObject.GetComponent<ScrollRectSnap> ();
		var pItems = scripScrollRect.prefab;

		var pChrList = PlayData.GetChrStoreData ();

		int newBestStep = PlayData.GetBestStep ();
		int newTotalStep = PlayData.GetTotalStep();
		
		int increased = 0;
		

		//Set Record
		ThisTimeRecordText.text = PlayData.GetLastRecord ().ToString();
		BestRecordText.text = newBestStep.ToString();

		//Add New Item
		//For Best Step
		int lastHighestRewarded = PlayData.GetHighestBestStepReward();
		int[] eqBestUnlockReward = {100, 200, 300, 400, 500, 600, 700, 800, 900, 1000};
		for(int i = 0; i < eqBestUnlockReward.GetLength(0); i++) {
			int reqStep = eqBestUnlockReward[i];

			// For example, with 100 already rewarded and a best of 350, this queues 200 and 300
			// and stores 300; a best of exactly 300 would not cross 300.
			if (lastHighestRewarded < reqStep && newBestStep > reqStep) {
				cPopup popup = new cPopup ();
				PlayData.SetHighestBestStepReward (reqStep);

				popup.Panel = PopupNewChr.gameObject;
				popup.Manager = PopupManager;				
				popup.Title = LanguageManager.Instance.GetTextValue ("Pop.NewChr");
				popup.Title += "\n";
				popup.Title += LanguageManager.Instance.GetTextValue ("Chr.Req.BestHeader");
				popup.Title += reqStep;
				popup.Title += LanguageManager.Instance.GetTextValue ("Chr.Req.BestFooter");

				PopupManager.SendMessage ("AddPopup", popup);
			}
		}

		//For Total Step
		int lastHighestTotalRewarded = PlayData.GetHighestTotalStepReward();
		int[] eqTotalUnlockReward = {5000, 10000, 30000, 50000, 100000, 300000, 400000, 500000};
		for(int i = 0; i < eqTotalUnlockReward.GetLength(0); i++) {
			int reqStep = eqTotalUnlockReward[i];
			// Uses the same rule for total steps, but the loop stops at the first milestone the
			// total hasn't passed. With 5000 rewarded and a total of 12000, 5000 is skipped, 10000
			// gets a popup, and 30000 breaks the loop.
			if (lastHighestTotalRewarded < reqStep && newTotalStep > reqStep) {
				cPopup popup = new cPopup ();	
				PlayData.SetHighestTotalStepReward (reqStep);
			
				popup.Panel = PopupNewChr.gameObject;
				popup.Manager = PopupManager;				
				popup.Title = LanguageManager.Instance.GetTextValue ("Pop.NewChr");
				popup.Title += "\n";
				popup.Title += LanguageManager.Instance.GetTextValue ("Chr.Req.TotalHeader");
				popup.Title += reqStep;
				popup.Title += LanguageManager.Instance.GetTextValue ("Chr.Req.TotalFooter");
				
				PopupManager.SendMessage ("AddPopup", popup);
			} else if (newTotalStep <= reqStep) {
				break;
			}
		}

		//For Chr List
		for (int i = 0; i < pItems.GetLength(0); i++){
			// The total-step requirement is checked first. An item with both requirements but an
			// unmet total still falls through to the best-step check, and a requirement of 0
			// counts as not set.
			var contentData = pItems[i].GetComponent<CharacterData>();
			int chrId = contentData.id;
			
			// Each character not yet owned is added to the list read from PlayData; the list is
			// written back only if at least one was added.
			if (contentData.reqTotalStep > 0 && contentData.reqTotalStep <= newTotalStep) {
				if (PlayData.IsHaveChr(chrId) == false) {
					increased++;

					pChrList.Add(chrId);
				}
			} else if (contentData.reqBestStep > 0 && contentData.reqBestStep <= newBestStep) {
				if (PlayData.IsHaveChr(chrId) == false) {
					increased++;
					
					pChrList.Add(chrId);
				}
			} else {
				
			}
		}
		
		
		if (increased > 0) {
			PlayData.SetChrStoreData (pChrList);
		}
		
		
		// GameObject.Find returns only active objects. If no active object named BonusItem exists,
		// it returns null and this line throws.
		GameObject obj = GameObject.Find ("BonusItem").gameObject;
		obj.SendMessage ("SetStatus");
		
		//Show Ad
		int playCount = PlayData.GetPlayCount();
		
		// A play count of 20 shows the ad if none has run yet. After that, isRunnedAd blocks later
		// multiples of 10 until something resets that public field. Counts above 30 that are
		// multiples of 31 ask for a review, except 310, 620 and so on when the ad branch takes
		// them first.
		if ((playCount > 1) && (playCount % 10 == 0) && (!isRunnedAd)) {
			isRunnedAd = true;
			mUnityAds.ShowAd();
		} else if ((playCount > 30) && (playCount % 31 == 0)) {
			NPBinding.Utility.RateMyApp.AskForReviewMyWay();
		}
		
	}
	
	
	public void Refresh ()
	{
	}
	
	public void OnClickPopupNewChr ()
	{
		PopupNewChr.gameObject.SetActive (false);
	}
	
	public void OnClickPopupRewardGift ()
	{
		PopupRewardGift.gameObject.SetActive (false);		
		
		GetGiftButton.SendMessage ("HideBox");
	}
	
	/// <summary>
	/// This does nothing while time remains. Once the timer expires, it queues a 200 gold popup,
	/// adds the gold, animates the coin text to the new total and restarts the gift timer. It then
	/// starts the button's refresh and makes the button non-interactable.
	/// </summary>
	public void OnGiftButton (GameObject GiftButton)
	{		
		int remainSeconds = PlayData.GetRemainGiftTimeSeconds();
		print ("remainSeconds: " + remainSeconds.ToString());
		if (remainSeconds <= 0) {
			cPopup popup = new cPopup ();
			
			popup.Panel = PopupRewardGift.gameObject;
			popup.Manager = PopupManager;					
			popup.Title = LanguageManager.Instance.GetTextValue ("Pop.TimeBonusReward");
			popup.Gold = 200;
			
			PopupManager.SendMessage ("AddPopup", popup);
			
			PlayData.AddGold (200);
			
			CoinValueText.SendMessage ("DoChangeValueAnimation", PlayData.GetGold());
			
			PlayData.InitLastGiftTime();
			
			
			GiftButton.SendMessage ("StartRefresh");
			GiftButton.GetComponent<Button>().interactable = false;
		}
	}
}
