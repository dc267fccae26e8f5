// Stand-in for Lean Localization (Carlos Wilkes): the component that holds the game's languages and the one in use.
// Nothing is translated here; the game reads CurrentLanguage and switches it with SetCurrentLanguage, which is kept
// in PlayerPrefs for the next start.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanLocalization : MonoBehaviour
    {
        public static string CurrentLanguage;

        const string SavedLanguage = "LeanLocalization.CurrentLanguage";

        // Filled by the scene ("Chinese", "English"); the first is used until a language is set.
        public List<string> Languages = new List<string>();

        void OnEnable()
        {
            if (PlayerPrefs.HasKey(SavedLanguage)) CurrentLanguage = PlayerPrefs.GetString(SavedLanguage);
            if (string.IsNullOrEmpty(CurrentLanguage) && Languages.Count > 0) CurrentLanguage = Languages[0];
        }

        public void SetCurrentLanguage(string newLanguage)
        {
            CurrentLanguage = newLanguage;
            PlayerPrefs.SetString(SavedLanguage, newLanguage);
        }
    }
}
