// Stand-in for the I2 Localization plug-in: terms looked up in Resources/I2Languages.json, one
// object of terms a language.
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage = "English";
    }

    public static class ScriptLocalization
    {
        private static JSONNode languages;

        /// <summary>The term's text in the current language, or the term itself when it has none.</summary>
        public static string Get(string Term)
        {
            if (languages == null) languages = JSON.Parse(((TextAsset)Resources.Load("I2Languages")).text);
            string text = languages[LocalizationManager.CurrentLanguage][Term];
            return text ?? Term;
        }
    }

    public class Localize : MonoBehaviour
    {
        /// <summary>Puts the term's text into the Text on this object.</summary>
        public void SetTerm(string primary)
        {
            GetComponent<Text>().text = ScriptLocalization.Get(primary);
        }
    }
}
