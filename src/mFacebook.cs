/*
 * Handles Facebook login, the friends leaderboard and score posting. Awake rebuilds Friends from
 * the last saved score response, and StartAfterSplash either initializes the SDK or, when the
 * saved login flag is set, logs in or fetches friends. Login takes two steps: read permissions
 * first, then publish permissions, whose success grants a reward and calls GetScores. GetScores
 * loads app scores, saves the raw result for the next Awake, and builds one friend object per
 * entry, each with a thumbnail downloaded asynchronously. The static Friends and FriendsReady
 * lists are shared, and the Stage object gets the "InitFriends" message whenever a list is ready.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using SmartLocalization;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.UI;

public class mFacebook: MonoBehaviour
{
	public Button FacebookLoginButton;
	public GameObject Stage;
	public GameObject PopupManager;
	public GameObject PanelFacebookReward;
	public GameObject FriendPrefab;
	public GameObject FriendObjectList;
	/// <summary>
	/// Friends is the list the stage is told about, and FriendsReady holds the latest /app/scores
	/// result. Friends can come from the saved data, OnGetFreiends, or FriendsReady, and
	/// FriendsReady is used only when Friends is still null.
	/// </summary>
	public static List<cFriend> Friends;
	public static List<cFriend> FriendsReady;
	public Text LogText;
	private string logMessage;

	void Awake ()
	{
		InitFriendsByLastData ();
	}

	void StartAfterSplash ()
	{
		FacebookLoginButton.gameObject.SetActive (false);
		// If the SDK isn't initialized yet, OnInitComplete decides between showing the button and
		// loading scores; it does not check the saved login flag.
		if (!FB.IsInitialized) {
			FB.Init (OnInitComplete, OnHideUnity, null);
		} else {
			if (PlayData.GetFacebookLoginState ()) {
				FB.ActivateApp ();
				
				if (!FB.IsLoggedIn) {
					LoginWithRead ();
				} else {
					GetFriends ();
				}
			}
		}

		// The stage is messaged here as soon as the saved flag is set, using whatever Friends
		// holds now, which may be the list loaded from saved data in Awake.
		if (PlayData.GetFacebookLoginState ()) {
			Stage.SendMessage ("InitFriends");
		} else {
			FacebookLoginButton.gameObject.SetActive (true);
		}
	}

	private void InitFriendsByLastData ()
	{
		// A null result means nothing was saved, and Friends is then left untouched.
		IDictionary<string, object> ret = PlayData.GetFriends();
		if (ret != null)
		{
			Friends = new List<cFriend> ();

			// Expects the same shape OnGetScores saves: a "data" list whose entries hold a "user"
			// dictionary with id and name, and a "score".
			List<object> friends = (List<object>)ret["data"];
			foreach (object obj in friends) {
				var dict = (Dictionary<string, object>)obj;
				var userInfo = (Dictionary<string, object>)dict["user"];
				var f = new cFriend ();
				f.ID = userInfo ["id"].ToString ();
				f.Name = userInfo ["name"].ToString ();
				// Convert.ToInt32 accepts whatever boxed numeric type the parsed score arrives as,
				// where a direct cast to int would throw.
				f.BestStep = System.Convert.ToInt32 (dict ["score"]);
				
				this.MakeFriend (f);
				Friends.Add (f);
			}
		}
	}

	private void OnInitComplete ()
	{
		logMessage = string.Format(
			"OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
			FB.IsLoggedIn,
			FB.IsInitialized
			);
		if(AccessToken.CurrentAccessToken != null)
		{
			logMessage += ( " \n" + "FB: AccessToken: " +  AccessToken.CurrentAccessToken.ToString() );
			LogText.text = logMessage;
		}
		else
		{
			logMessage += ( " \n" + " FB: AccessToken: IS NULL" );
			LogText.text = logMessage;
		}
		
		if (FB.IsInitialized) {
			FB.ActivateApp ();
			logMessage += ( " \n" + " FB: IsInitialized: Get Friends!");
			LogText.text = logMessage;
			
			if (FB.IsLoggedIn) {
				FacebookLoginButton.gameObject.SetActive (false);	
				GetScores();
			} else {
				FacebookLoginButton.gameObject.SetActive (true);	
			}
		} else {
			logMessage += ( " \n" + " FB: AccessToken: Failed to Initialize the Facebook SDK" );
			LogText.text = logMessage;
			
			FacebookLoginButton.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// While the SDK overlay hides the game, the time scale is set to 0, which also freezes
	/// scaled-time tweens and Invoke timers.
	/// </summary>
	private void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		} else {
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Clears the saved flag that StartAfterSplash checks on the next run, and swaps the logout
	/// control back to the login button.
	/// </summary>
	public void OnPressFacebookLogoutButton (GameObject _self)
	{
		FacebookLoginButton.gameObject.SetActive (true);
		_self.SetActive (false);
		PlayData.SetFacebookLoginState (false);
	}

	public void OnPressFacebookButton ()
	{
		// The flag is set before the login attempt, and a failed publish login sets it back to
		// false.
		PlayData.SetFacebookLoginState (true);
		this.LoginWithRead ();
	}

	/// <summary>
	/// A successful read login moves straight on to the publish request; a failed one shows the
	/// login button again.
	/// </summary>
	private void OnLoginWithRead (ILoginResult result)
	{
		if (FB.IsLoggedIn) {
			var aToken = AccessToken.CurrentAccessToken;
			foreach (string perm in aToken.Permissions) {
			}
			LoginWithPublish ();
		} else {
			FacebookLoginButton.gameObject.SetActive (true);
		}
	}

	private void LoginWithRead ()
	{
		var perms = new List<string> (){"public_profile", "email", "user_friends"};
		FB.LogInWithReadPermissions (perms, this.OnLoginWithRead);
	}

	void LoginWithPublish ()
	{
		var perms = new List<string> (){"publish_actions"};
		FB.LogInWithPublishPermissions (perms, this.OnLoginWithPublish);
	}

	void OnLoginWithPublish (ILoginResult result)
	{
		if (FB.IsLoggedIn) {
			mGameService.SendAchievement_Facebook ();
			cPopup popup = new cPopup ();
			popup.Panel = PanelFacebookReward.gameObject;
			popup.Manager = PopupManager;
			popup.Title = LanguageManager.Instance.GetTextValue ("Pop.FacebookReward");
			PopupManager.SendMessage ("AddPopup", popup);
			PlayData.AddGold (1000);

			var aToken = AccessToken.CurrentAccessToken;
			foreach (string perm in aToken.Permissions) {
			}
			FacebookLoginButton.gameObject.SetActive (false);
			GetScores ();
		} else {
			FacebookLoginButton.gameObject.SetActive (true);
			PlayData.SetFacebookLoginState (false);
		}
	}

	void GetFriends ()
	{
		// Asks for taggable friends with 300x300 pictures; the reply goes to OnGetFreiends.
		FB.API ("me/taggable_friends?fields=id,name,first_name,middle_name,last_name,picture.width(300).height(300)", HttpMethod.GET, OnGetFreiends);
	}

	/// <summary>
	/// On error the callback only logs. Otherwise Friends is replaced by a new list before the
	/// reply is parsed, and the stage is messaged when a result dictionary is present.
	/// </summary>
	void OnGetFreiends (IGraphResult result)
	{
		if (result.Error != null) {
			logMessage += ( " \n" + " OnGetFriends: ERROR! \n" );
			LogText.text = logMessage;
		} else {
			Friends = new List<cFriend> ();

			logMessage += ( " \n" + " OnGetFriends:  \n" );
			logMessage += ( result.ToString() + ":" + "  \n" );
			LogText.text += logMessage;

			if (result.ResultDictionary != null) {
				IDictionary<string, object> ret = result.ResultDictionary;

				List<object> friends = (List<object>)ret["data"];
				foreach (object obj in friends) {
					var dict = (Dictionary<string, object>)obj;
					var f = new cFriend();
					f.ID = dict["id"].ToString();
					f.Name = dict["name"].ToString();
					// A random best step between 10 and 49, since the integer Random.Range
					// excludes 50.
					f.BestStep =  Random.Range(10, 50);

					string url = Util.DeserializePictureURLObject(Util.ToDict(obj)["picture"]);
					f.ImgUrl = url.ToString();
				}
				Stage.SendMessage ("InitFriends");
			}
			LogText.text = logMessage;
		}
	}

	void MakeFriend (cFriend friend)
	{
		// Parenting with worldPositionStays false keeps the prefab's local layout inside the list.
		// The friend keeps a reference to its object, and its "Thumb" child gets a 150x150 picture
		// loaded by the coroutine.
		GameObject friendObj = Instantiate (FriendPrefab);
		friendObj.name = "Friend_" + friend.Name;
		friendObj.transform.SetParent (FriendObjectList.transform, false);
		GameObject thumb = friendObj.transform.FindChild ("Thumb").gameObject;
		
		friend.FriendObject = friendObj;
		
		StartCoroutine (GetImageToFriendThumb (thumb, "http://graph.facebook.com/" + friend.ID + "/picture?width=150&height=150"));
	}
	
	
	/// <summary>
	/// Yields until the WWW request finishes. Only when it has no error, the whole texture becomes
	/// a sprite with a bottom-left pivot at 10 pixels per unit, and the thumb is moved and scaled
	/// to fit it.
	/// </summary>
	IEnumerator GetImageToFriendThumb (GameObject target, string imgUrl)
	{    
		WWW www = new WWW (imgUrl);
		yield return www;
		
		if (www.isDone && www.error == null) {

			Texture2D texture = www.texture;
			Sprite image = Sprite.Create(texture, new Rect(0,0,texture.width, texture.height), new Vector2(0,0), 10f);
			
			target.GetComponent<SpriteRenderer> ().sprite = image;
			target.transform.localPosition = new Vector3 (-21f, 24.1f, 20.5f);
			target.transform.localScale = new Vector3 (2.6f, 2.6f, 1f);
		}
	}

	/// <summary>
	/// Returns an empty string for a missing key; a value that is present but not a string makes
	/// the cast throw.
	/// </summary>
	private static string getDataValueForKey (Dictionary<string, object> dict, string key)
	{
		object objName;
		if (dict.TryGetValue (key, out objName)) {
			return (string)objName;
		} else {
			return string.Empty;
		}
	}

	
	// 페이스북 점수가져와서 화면 보이기
	public void GetScores()
	{
		// /app/scores?fields=score,user.limit(200)
		FB.API ("/app/scores?fields=score,user.limit(200)", HttpMethod.GET, OnGetScores);
	}
	/// <summary>
	/// On error the callback only logs. Otherwise FriendsReady is rebuilt, and a friend object is
	/// created for each entry.
	/// </summary>
	private void OnGetScores(IGraphResult result)
	{
		if (result.Error != null) {
			logMessage += ( " \n" + " OnGetScores: ERROR! \n" );
			LogText.text = logMessage;
		} else {
			logMessage += ( " \n" + " OnGetScores:  \n" );
			FriendsReady = new List<cFriend> ();

			IDictionary<string, object> ret = result.ResultDictionary;
			// Saving the raw dictionary is what lets InitFriendsByLastData rebuild the list on the
			// next Awake.
			PlayData.SetFriends(ret);
			List<object> friends = (List<object>)ret["data"];

			foreach (object obj in friends) {
				var dict = (Dictionary<string, object>)obj;
				var userInfo = (Dictionary<string, object>)dict["user"];
				var f = new cFriend ();
				f.ID = userInfo ["id"].ToString ();
				f.Name = userInfo ["name"].ToString ();
				f.BestStep = System.Convert.ToInt32 (dict ["score"]);
				
				this.MakeFriend (f);
				FriendsReady.Add (f);
			}

			// When Friends was already filled from saved data or OnGetFreiends, the fresh list
			// stays in FriendsReady and the stage is not messaged.
			if (Friends == null) {
				Friends = FriendsReady;
				Stage.SendMessage ("InitFriends");
			}
		}
	}

	// 페이스북 점수 입력
	public static void SetScores ()
	{
		// Posts the saved best step, sent as a string, only while logged in; the callback ignores
		// the result.
		if (FB.IsLoggedIn) {
			// Update your score!
			Dictionary<string, string> score = new Dictionary<string, string> ();
			var value = PlayData.GetBestStep();
			string strValue = value.ToString ();
			score["score"] = strValue;
			 
			FB.API ("/me/scores", HttpMethod.POST, delegate(IGraphResult result) {}, score);
		}
	}

	// 페이스북 점수 입력
	public static void SetScores (int _value)
	{
		// Same as above, but posts the value passed in instead of the saved best step.
		if (FB.IsLoggedIn) {
			// Update your score!
			Dictionary<string, string> score = new Dictionary<string, string> ();
			string strValue = _value.ToString ();
			score["score"] = strValue;
			 
			FB.API ("/me/scores", HttpMethod.POST, delegate(IGraphResult result) {}, score);
		}
	}
}
