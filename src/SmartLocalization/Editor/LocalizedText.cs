using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	/// <summary>
	/// Component for localized string, updates its Text component automaticly on startup and on language changed events
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour
	{
		// Private members
		private Text textObject;
	
		// Public members
		/// <summary>Localization key</summary>
		public string localizedKey = "INSERT_KEY_HERE";
	
		#region Methods

		/// <summary>
		/// Subscribes first, then applies the current language so the text is right before any
		/// change event.
		/// </summary>
		private void Start()
		{	
			textObject 					= GetComponent<Text>();
			LanguageManager languageMgr = LanguageManager.Instance;
			languageMgr.OnChangeLanguage += OnChangeLanguage;
		
			OnChangeLanguage(languageMgr);
		}

		private void OnDestroy()
		{
			// Checks HasInstance so nothing touches Instance when no manager exists.
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}

		private void OnChangeLanguage(LanguageManager languageManager)
		{
			// The key must exist in the language resources, since the text is replaced on every
			// language change.
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
		#endregion
	}
}
