/*
 * Switches every Language component to a chosen language and picks between German and English
 * strings based on the saved user setting.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour
{

    public static void SetLanguage(AccountManager.Languages language)
    {
        foreach (Language lan in Resources.FindObjectsOfTypeAll<Language>())
        {
            lan.SetLanguage(language);
        }
        CalendarManager.lastRefresh = System.DateTime.MinValue;
        CalculationManager.currentCalculationType = CalculationManager.CalculationTypes.None;
    }

    public static string SetText(string deutsch, string english)
    {
        // Any language value other than english or deutsch falls back to English.
        if (AccountManager.settings.userdata.language == AccountManager.Languages.english) return english;
        if (AccountManager.settings.userdata.language == AccountManager.Languages.deutsch) return deutsch;
        return english;
    }

}
