// Stand-in for SmartLocalization's LanguageManager, a localization plugin that can't be had here:
// reads one "key=value" file per language from Resources/Localization/<code> (a literal \n in a
// value is a newline) and hands out the texts of the current language.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        private static LanguageManager instance;
        private Dictionary<string, string> texts = new Dictionary<string, string>();
        private string languageCode;

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static bool HasInstance => instance != null;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load("en");
                }
                return instance;
            }
        }

        public void ChangeLanguage(string languageCode)
        {
            if (Load(languageCode))
            {
                OnChangeLanguage?.Invoke(this);
            }
        }

        // A key missing from the current language gives null and a warning.
        public string GetTextValue(string key)
        {
            if (key != null && texts.TryGetValue(key, out string value))
            {
                return value;
            }
            Debug.LogWarning("LanguageManager: no text for key '" + key + "' in language '" + languageCode + "'");
            return null;
        }

        private bool Load(string code)
        {
            TextAsset asset = Resources.Load("Localization/" + code) as TextAsset;
            if (asset == null)
            {
                Debug.LogError("LanguageManager: no language file Localization/" + code);
                return false;
            }
            texts = new Dictionary<string, string>();
            foreach (string line in asset.text.TrimStart('\uFEFF').Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
            languageCode = code;
            return true;
        }
    }
}
