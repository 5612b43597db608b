using UnityEngine;

public class AddCoins : MonoBehaviour {

	// Use this for initialization			//예시로 코인을 써놓은 거
	void Awake () 
	{

		// A stored 0 counts as unset, so a balance spent down to 0 is reset to 5000 here.
		if (PlayerPrefs.GetInt ("money", 0) == 0) {
			PlayerPrefs.SetInt ("money", 5000);		//유저의 코인 가져오기 값 5000
		}
	}
}
