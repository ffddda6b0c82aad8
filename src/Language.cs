using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
[DisallowMultipleComponent]
public class Language : MonoBehaviour
{
    public string txtDeutsch;
    public string txtEnglisch;

    public void SetLanguage(AccountManager.Languages language)
    {
        // Any language other than deutsch shows the English text, as LanguageManager.SetText does.
        GetComponent<TextMeshProUGUI>().text = language == AccountManager.Languages.deutsch ? txtDeutsch : txtEnglisch;
    }
}
