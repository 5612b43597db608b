/*
 * Sets the SmartLocalization language from the device's system language at Start. Korean and
 * Japanese map to their own codes, all three Chinese variants use the simplified code, and any
 * other language falls back to English.
 */
using UnityEngine;
using SmartLocalization ;

public class mLocalization : MonoBehaviour {

	public SmartLocalization.LanguageManager LocManager;

	// Use this for initialization
	void Start ()
	{
		LocManager = SmartLocalization.LanguageManager.Instance;
		LocManager = SmartLocalization.LanguageManager.Instance;
		
		switch (Application.systemLanguage) {
			case SystemLanguage.Korean:
			LocManager.ChangeLanguage ("ko-KR");
			break;
			
			case SystemLanguage.Japanese:
			LocManager.ChangeLanguage ("ja-JP");
			break;
			
			case SystemLanguage.Chinese:
			LocManager.ChangeLanguage ("zh-CHS");
			break;
			
			case SystemLanguage.ChineseSimplified:
			LocManager.ChangeLanguage ("zh-CHS");
			break;
			
			case SystemLanguage.ChineseTraditional:
			LocManager.ChangeLanguage ("zh-CHS");
			break;
			
			default:
			LocManager.ChangeLanguage ("en");
			break;
		}
	}
}
