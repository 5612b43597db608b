using UnityEngine;

public class AddCoins : MonoBehaviour {

	// Use this for initialization			//예시로 코인을 써놓은 거
	void Awake () 
	{

		// Only a save with no balance yet is seeded; a balance spent down to 0 stays 0.
		if (!PlayerPrefs.HasKey ("money")) {
			PlayerPrefs.SetInt ("money", 5000);		//유저의 코인 가져오기 값 5000
		}
	}
}
