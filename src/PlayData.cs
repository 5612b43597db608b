/*
 * Persists and reads back one player's progress, settings and unlocks, mostly through
 * EncryptedPlayerPrefs under fixed string keys; the music and sound toggles use plain PlayerPrefs
 * instead. Several writers copy the old value into a matching "Last" key before overwriting it, so
 * callers can compare the old and new values after a run. Owned character ids live as a
 * BinaryFormatter-serialized List<int> stored in base64 and read back through a restricted binder.
 * IncreasetAttendanceCount stamps today's date, IsFirstPlayOnToday compares against that stamp,
 * and both unlock scans run only once the stamp matches today. A one-hour gift countdown is
 * measured from a stored timestamp, and the friends data is kept as a MiniJSON string.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class PlayData : MonoBehaviour {

	public static bool IsThisTimeBest = false;
	public static int VersionCode = 1;

	public static bool isPause = true;

	public static void SendUserInfo(){
	}

	public static bool IsTriedConnectedGameCenter(){
		return Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("IsTriedConnectedGameCenter"));
	}
	/// <summary>
	/// Stores the flag as 1 or 0. IsTriedConnectedGameCenter reads it back with Convert.ToBoolean,
	/// so any non-zero value counts as true.
	/// </summary>
	public static void SetIsTriedGameCenter(bool isTried)
	{
		int value = 0;
		if(isTried)
		{
			value = 1;
		}

		EncryptedPlayerPrefs.SetInt("IsTriedConnectedGameCenter", value);
	}

	public static int GetLastStep()
	{
		return EncryptedPlayerPrefs.GetInt("LastStep");
	}
	public static void SetLastStep(int thisStep)
	{
		EncryptedPlayerPrefs.SetInt("LastStep", thisStep);
	}

	public static int GetTotalStep()
	{
		return EncryptedPlayerPrefs.GetInt("TotalStep");
	}
	public static int GetTotalStepLast()
	{
		return EncryptedPlayerPrefs.GetInt("TotalStepLast");
	}
	/// <summary>
	/// The current total is copied to TotalStepLast before the addition. For example, with a total
	/// of 100 and addValue 20, TotalStepLast becomes 100 and TotalStep becomes 120.
	/// </summary>
	public static void AddTotalStep(int addValue)
	{
		EncryptedPlayerPrefs.SetInt("TotalStepLast", GetTotalStep());
		EncryptedPlayerPrefs.SetInt("TotalStep", GetTotalStep() + addValue);
	}

	public static int GetBestStep()
	{
		return EncryptedPlayerPrefs.GetInt("BestStep");
	}
	public static int GetBestStepLast()
	{
		return EncryptedPlayerPrefs.GetInt("BestStepLast");

	}
	//리턴값 = 신기록이면 true;
	public static bool SetBestStep(int thisStep)
	{
		// Only a strictly higher step replaces the best, and in that case the old best moves to
		// BestStepLast. With a best of 50, a step of 60 saves last = 50 and best = 60 and returns
		// true. A step of 50 writes nothing and returns false.
		int currHigh = GetBestStep();
		bool isThisBest = false;

		if(currHigh < thisStep)
		{
			EncryptedPlayerPrefs.SetInt("BestStepLast", currHigh);
			EncryptedPlayerPrefs.SetInt("BestStep", thisStep);

			isThisBest = true;
		}

		return isThisBest;
	}


	public static int GetGold()
	{
		return EncryptedPlayerPrefs.GetInt("Gold");
	}
	public static void AddGold(int addValue)
	{
		EncryptedPlayerPrefs.SetInt("Gold", (GetGold() + addValue));
	}
	/// <summary>
	/// No lower bound is applied, so the stored value goes below zero if useValue exceeds the
	/// current balance.
	/// </summary>
	public static void UseGold(int useValue)
	{
		EncryptedPlayerPrefs.SetInt("Gold", (GetGold() - useValue));
	}

	public static int GetPlayCount()
	{
		return EncryptedPlayerPrefs.GetInt("PlayCount");
	}
	/// <summary>
	/// This is a read, increment and write of the same key; the new count is not returned.
	/// </summary>
	public static void IncreasePlayCount()
	{
		int newValue = EncryptedPlayerPrefs.GetInt("PlayCount");
		newValue++;
		EncryptedPlayerPrefs.SetInt("PlayCount", newValue);
	}

	public static int GetBonusPassedLastGettingPosition()
	{
		return EncryptedPlayerPrefs.GetInt("BonusPassedLastGettingPosition");
	}
	public static void SetBonusPassedLastGettingPosition(int v)
	{
		EncryptedPlayerPrefs.SetInt("BonusPassedLastGettingPosition", v);
	}


	/// <summary>
	/// Index values outside 0 to 4 match no branch and change nothing. A set letter stays 1 until
	/// UseAlphabet clears all five.
	/// </summary>
	public static void SetAlphabet(int alphabet)
	{
		//0 : b, 1 : o, 2 : n, 3 : u, 4 : s

		if(alphabet == 0)
		{
			EncryptedPlayerPrefs.SetInt("BONUS_B", 1);
		}
		else if(alphabet == 1)
		{
			EncryptedPlayerPrefs.SetInt("BONUS_O", 1);
		}
		else if(alphabet == 2)
		{
			EncryptedPlayerPrefs.SetInt("BONUS_N", 1);
		}
		else if(alphabet == 3)
		{
			EncryptedPlayerPrefs.SetInt("BONUS_U", 1);
		}
		else if(alphabet == 4)
		{
			EncryptedPlayerPrefs.SetInt("BONUS_S", 1);
		}
	}

	/// <summary>
	/// This is true only when every one of the five flags from GetAlphabet is set, and the scan
	/// stops at the first missing letter.
	/// </summary>
	public static bool IsHaveBonus()
	{
		bool[] data = GetAlphabet();
		bool isHaveBonus = true;

		for(int i=0; i<data.GetLength(0); i++)
		{
			if(data[i] == false)
			{
				isHaveBonus = false;
				break;
			}
		}

		return isHaveBonus;
	}

	/// <summary>
	/// Only a stored value of exactly 1 sets the matching entry. Any other value leaves it false.
	/// </summary>
	public static bool[] GetAlphabet()
	{
		//0 : b, 1 : o, 2 : n, 3 : u, 4 : s

		bool[] alphabets = new bool[5];

		if(EncryptedPlayerPrefs.GetInt("BONUS_B") == 1)
		{
			alphabets[0] = true;
		}
		if(EncryptedPlayerPrefs.GetInt("BONUS_O") == 1)
		{
			alphabets[1] = true;
		}
		if(EncryptedPlayerPrefs.GetInt("BONUS_N") == 1)
		{
			alphabets[2] = true;
		}
		if(EncryptedPlayerPrefs.GetInt("BONUS_U") == 1)
		{
			alphabets[3] = true;
		}
		if(EncryptedPlayerPrefs.GetInt("BONUS_S") == 1)
		{
			alphabets[4] = true;
		}


		return alphabets;
	}

	/// <summary>
	/// All five letters are reset together, so IsHaveBonus returns false until each one is
	/// collected again.
	/// </summary>
	public static void UseAlphabet()
	{
		EncryptedPlayerPrefs.SetInt("BONUS_B", 0);
		EncryptedPlayerPrefs.SetInt("BONUS_O", 0);
		EncryptedPlayerPrefs.SetInt("BONUS_N", 0);
		EncryptedPlayerPrefs.SetInt("BONUS_U", 0);
		EncryptedPlayerPrefs.SetInt("BONUS_S", 0);
	}

	/// <summary>
	/// An empty stored value means no timestamp has been written yet. Writing the current time then
	/// starts a fresh countdown, so the first call reports the full 3600 seconds.
	/// </summary>
	public static string GetLastGiftTime(){
		string lastTimeString = EncryptedPlayerPrefs.GetString("LastGiftTime");
		if(lastTimeString.Equals(string.Empty)){
			InitLastGiftTime();

			return EncryptedPlayerPrefs.GetString("LastGiftTime");
		}else{
			return lastTimeString;
		}
	}

	public static void InitLastGiftTime(){
		// The invariant culture here must match the Parse call in GetRemainGiftTimeSeconds.
		EncryptedPlayerPrefs.SetString("LastGiftTime", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}
	/// <summary>
	/// Counts down one hour from the stored gift time. For example, 1000 seconds after the stamp
	/// this returns 2600. The stamp is written with DateTime.Now.ToString() and read back with
	/// DateTime.Parse, both in the invariant culture, so a change of language does not break it.
	/// </summary>
	public static int GetRemainGiftTimeSeconds(){
		string lastTimeString = GetLastGiftTime();
		DateTime lastTime = DateTime.Parse(lastTimeString, System.Globalization.CultureInfo.InvariantCulture);

		TimeSpan intervalTimeSpan = DateTime.Now - lastTime;
		// Once more than an hour has passed the result goes negative; for example, 4000 seconds
		// after the stamp it returns -400.
		return 3600 - (int)intervalTimeSpan.TotalSeconds;
	}
	public static string GetRemainGiftTimeString(){
		int remainSeconds = GetRemainGiftTimeSeconds();
		// Integer division already drops the remainder. For 2600 seconds, minutes is 43 and
		// seconds is 20, which gives "43:20", and 65 seconds gives "01:05".
		float minutes = Mathf.Floor(remainSeconds / 60);
		float seconds = remainSeconds % 60;

		int mInt = Mathf.RoundToInt(minutes);
		string mString = mInt.ToString();
		// Values below 10 get a leading zero so each field is two characters wide.
		if(mInt <10){
			mString = "0" + mString;
		}

		int sInt = Mathf.RoundToInt(seconds);
		string sString = sInt.ToString();
		if(sInt <10){
			sString = "0" + sString;
		}

		string output = mString + ":" + sString;

		return output;
	}

	public static void SetLastAttendanceDate(){
		// The date is written as year/day/month text, and IsFirstPlayOnToday compares it as a
		// plain string.
		string nowDateString = System.DateTime.Now.ToString("yyyy/dd/MM", System.Globalization.CultureInfo.InvariantCulture);
		EncryptedPlayerPrefs.SetString("LastAttendanceDate", nowDateString);
	}
	public static string GetLastAttendanceDate(){
		return EncryptedPlayerPrefs.GetString("LastAttendanceDate");
	}

	public static int GetAttendanceCount()
	{
		return EncryptedPlayerPrefs.GetInt("AttendanceCount");
	}

	public static int GetAttendanceCountLast()
	{
		return EncryptedPlayerPrefs.GetInt("AttendanceCountLast");
	}

	/// <summary>
	/// Returns true while the stored attendance date differs from today's date. Both strings come
	/// from the same "yyyy/dd/MM" format in the invariant culture, so the format must stay identical
	/// in SetLastAttendanceDate and here.
	/// </summary>
	public static bool IsFirstPlayOnToday(){
		bool output = false;

		string lastAttendanceString = GetLastAttendanceDate();
		string nowDateString = System.DateTime.Now.ToString("yyyy/dd/MM", System.Globalization.CultureInfo.InvariantCulture);

		output = !lastAttendanceString.Equals(nowDateString);

		return output;
	}

	/// <summary>
	/// Runs only once today's attendance has been recorded. It adds every character whose
	/// attendance requirement is met and that is not yet owned. A reqAttendance of 0 means the
	/// character does not unlock this way. The list is saved only if something was added, and the
	/// return value is the number of characters unlocked.
	/// </summary>
	public static int IsHaveNewCharacterByAttendance(ScrollRectSnap ShopScr)
	{
		int resultCount = 0;

		if(PlayData.IsFirstPlayOnToday() == false)
		{
			// Every prefab in ShopScr.prefab must carry a CharacterData component, or reading its
			// id fails.
			GameObject[] tabObjects = ShopScr.prefab;
			List<int> chrStoreData = PlayData.GetChrStoreData();
			int attendanceCount = PlayData.GetAttendanceCount();


			for(int i=0; i < tabObjects.GetLength(0); i++)
			{
					CharacterData tempChrData = tabObjects[i].GetComponent<CharacterData>();
					int tempChrId = tempChrData.id;

					// The attendance requirement has to be reached, not just approached. A
					// character with reqAttendance 3 unlocks at a count of 3 or more but not at 2.
					if(tempChrData.reqAttendance > 0 && 
						tempChrData.reqAttendance <= attendanceCount && 
						PlayData.IsHaveChr(tempChrId) == false)
					{
						resultCount ++;
						chrStoreData.Add(tempChrId);
					}

			}//end for i

			// Both branches return the same count; the only difference is that the list is written
			// back when at least one id was appended.
			if(resultCount > 0)
			{
				PlayData.SetChrStoreData(chrStoreData);
				return resultCount;
			}
			else
			{
				return resultCount;
			}
		}//end if
		else
		{
			return resultCount;
		}

	}

	/// <summary>
	/// The previous count is saved to AttendanceCountLast before the increment, so callers can
	/// compare old and new values. Stamping today's date last makes IsFirstPlayOnToday return false
	/// for the rest of the day.
	/// </summary>
	public static void IncreasetAttendanceCount()
	{
		int curCount = EncryptedPlayerPrefs.GetInt("AttendanceCount");

		// The old count is saved first so that AttendanceCountLast and AttendanceCount differ by
		// exactly one after this call.
		EncryptedPlayerPrefs.SetInt("AttendanceCountLast", curCount);

		curCount ++;


		EncryptedPlayerPrefs.SetInt("AttendanceCount", curCount);

		// The date stamp is what the unlock scans check, so IncreasetAttendanceCount has to run
		// before them for them to do anything today.
		PlayData.SetLastAttendanceDate();
	}

	/// <summary>
	/// Same flow as the attendance check, but it uses reqBestStep against the stored best step. It
	/// is also gated on today's attendance having been recorded.
	/// </summary>
	public static int IsHaveNewCharacterByHighScore(ScrollRectSnap ShopScr)
	{
		int resultCount = 0;

		if(PlayData.IsFirstPlayOnToday() == false)
		{
			GameObject[] tabObjects = ShopScr.prefab;
			List<int> chrStoreData = PlayData.GetChrStoreData();
			int bestStep = PlayData.GetBestStep();


			for(int i=0; i < tabObjects.GetLength(0); i++)
			{
				CharacterData tempChrData = tabObjects[i].GetComponent<CharacterData>();
				int tempChrId = tempChrData.id;

				// For example, a character with reqBestStep 100 unlocks once the stored best is
				// 100 or higher, such as 120.
				if(tempChrData.reqBestStep > 0 && 
					tempChrData.reqBestStep <= bestStep && 
					PlayData.IsHaveChr(tempChrId) == false)
				{
					resultCount ++;
					chrStoreData.Add(tempChrId);
				}

			}//end for i

			if(resultCount > 0)
			{
				PlayData.SetChrStoreData(chrStoreData);
				return resultCount;
			}
			else
			{
				return resultCount;
			}
		}//end if
		else
		{
			return resultCount;
		}

	}


	/// <summary>
	/// Only the selected id is stored here. Nothing in this method checks it against the owned list
	/// from GetChrStoreData.
	/// </summary>
	public static void SetCharacterId(int chrId)
	{
		EncryptedPlayerPrefs.SetInt("ChrId", chrId);

	}

	public static int GetCharacterId()
	{
		return EncryptedPlayerPrefs.GetInt("ChrId");
	}

	public static List<int> GetChrStoreData()
	{
		// The stored list is base64 text produced by SetChrStoreData.
		string chrStoreDataString = EncryptedPlayerPrefs.GetString("ChrStoreData");

		if(!string.IsNullOrEmpty(chrStoreDataString))
		{
			BinaryFormatter deserializer = new BinaryFormatter();
			deserializer.Binder = new ChrStoreDataBinder();
			MemoryStream ms = new MemoryStream(Convert.FromBase64String(chrStoreDataString));

			// If the binder rejects a type name it throws SerializationException, and this method
			// does not catch it.
			return (List<int>)deserializer.Deserialize(ms);

		}
		else{

			// When nothing is stored yet, the list is seeded with id 1 and saved right away, so
			// later reads take the deserialize path.
			List<int> returnData = new List<int>();
			int defaultData = 1;
			returnData.Add(defaultData);

			PlayData.SetChrStoreData(returnData);

			return returnData;
		}// end of if string empty

	}

	public static void SetChrStoreData(List<int> newData)
	{
		BinaryFormatter serializer = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		serializer.Serialize(ms, newData);

		// Base64 turns the serialized bytes into text that can be kept under a string key.
		EncryptedPlayerPrefs.SetString("ChrStoreData", Convert.ToBase64String(ms.GetBuffer()));
	}

	/// <summary>
	/// This reads, appends and rewrites the whole list, and it does not check whether the id is
	/// already present.
	/// </summary>
	public static void AddChrStoreData(int newChrId)
	{
		List<int> data = PlayData.GetChrStoreData();
		data.Add(newChrId);
		PlayData.SetChrStoreData(data);
	}

	/// <summary>
	/// Each call deserializes the full stored list and searches it in order.
	/// </summary>
	public static bool IsHaveChr(int targetChrId)
	{
		List<int> data = PlayData.GetChrStoreData();

		for(int i=0; i < data.Count; i++)
		{
			if(targetChrId == data[i])
			{
				return true;
			}
		}

		return false;
	}

	public static void SetKeyTypeIsDirection(bool isDirectionType)
	{
		int value = 0;

		if(isDirectionType)// == 방향키 嗥萸
		{
			value = 1;


		}
		else // == 방향키 嗥萸 晻雀
		{
		}

		EncryptedPlayerPrefs.SetInt("IsDirectionType", value);

	}

	/// <summary>
	/// Any stored value other than 0 counts as the direction key type.
	/// </summary>
	public static bool GetKeyTypeIsDirection()
	{
		int result = EncryptedPlayerPrefs.GetInt("IsDirectionType");

		if(result == 0)
		{
			return false;

		}
		else
		{
			return true;
		}
	}

	public static void SetGettedBonusCoin(int v )
	{
		EncryptedPlayerPrefs.SetInt("GettedBonusCoin", v);
	}

	public static int GetGettedBonusCoin()
	{
		return EncryptedPlayerPrefs.GetInt("GettedBonusCoin");
	}

	public static void SetLastRecord(int v){
		EncryptedPlayerPrefs.SetInt("LastRecord", v);
	}

	public static int GetLastRecord(){
		return EncryptedPlayerPrefs.GetInt("LastRecord");
	}


	/// <summary>
	/// The dictionary is saved as JSON text and is read back by GetFriends.
	/// </summary>
	public static void SetFriends(IDictionary<string, object> data)
	{
		EncryptedPlayerPrefs.SetString("Friends", Json.Serialize(data));
	}

	public static IDictionary<string, object> GetFriends()
	{
		try
		{
			// A JSON value that is not an object makes the as-cast return null.
			IDictionary<string, object> myData = Json.Deserialize(EncryptedPlayerPrefs.GetString("Friends")) as IDictionary<string, object>;

			return myData;

		}
		catch (OverflowException)
		{
			return null;
		}
	}

	public static void SetFacebookLoginState(bool s)
	{
		if(s){
			EncryptedPlayerPrefs.SetInt("FBLoggedIn", 1);
		}else{
			EncryptedPlayerPrefs.SetInt("FBLoggedIn", 0);
		}
	}

	/// <summary>
	/// Only a stored value of exactly 1 means logged in.
	/// </summary>
	public static bool GetFacebookLoginState()
	{
		int loggedIn = EncryptedPlayerPrefs.GetInt("FBLoggedIn");

		if(loggedIn == 1){
			return true;
		}else{
			return false;
		}
	}

	public static int GetHighestBestStepReward()
	{
		return EncryptedPlayerPrefs.GetInt("HighestBestStepReward");
	}

	public static void SetHighestBestStepReward(int v)
	{
		EncryptedPlayerPrefs.SetInt("HighestBestStepReward", v);
	}

	public static int GetHighestTotalStepReward()
	{
		return EncryptedPlayerPrefs.GetInt("HighestTotalStepReward");
	}

	public static void SetHighestTotalStepReward(int v)
	{
		EncryptedPlayerPrefs.SetInt("HighestTotalStepReward", v);
	}

	public static bool GetIsBGMOn(){

		// This uses plain PlayerPrefs, which returns 0 for a missing key. The value 0 means unset
		// and defaults to on, 2 means on, and any other value means off.
		int playBgm = PlayerPrefs.GetInt("BgmOn");

		if(playBgm == 0){
			// The default is written back so the key holds 2 from now on.
			SetIsBGMOn(true);
			return true;
			
		}else if(playBgm == 2)
		{
			return true;

		}else
		{
			return false;
		}
	}

	public static void SetIsBGMOn(bool isOn){

		if(isOn){
			PlayerPrefs.SetInt("BgmOn", 2);
		}else{
			PlayerPrefs.SetInt("BgmOn", 1);
		}

	}

	public static bool GetIsSfxOn(){
		// This uses the same three-state encoding as the music setting: 0 is unset and defaults to
		// on, 2 is on, and anything else is off.
		int playSfx = PlayerPrefs.GetInt("SfxOn");
		
		if (playSfx == 0) {
			SetIsSfxOn(true);
			return true;
			
		} else if (playSfx == 2) {
			return true;
			
		} else {
			return false;
		}

	}

	public static void SetIsSfxOn(bool isOn){
		
		if(isOn){
			PlayerPrefs.SetInt("SfxOn", 2);
		}else{
			PlayerPrefs.SetInt("SfxOn", 1);
		}
		
	}

	// Only the stored character list type may be read back.
	private sealed class ChrStoreDataBinder : SerializationBinder
	{
		/// <summary>
		/// Any type name that lacks the List&lt;int&gt; prefix, including a null name, throws
		/// instead of binding, so no other type is created from the stored bytes.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if(typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.Int32,"))
			{
				return typeof(List<int>);
			}

			throw new SerializationException("Unexpected type in character store data.");
		}
	}

}
