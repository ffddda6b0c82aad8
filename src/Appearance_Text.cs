/*
 * Colors the TextMeshProUGUI text from four inspector colors, one per appearance mode, when
 * ChangeColor is called. It does nothing if the text component is missing or the mode matches none
 * of the four.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
[DisallowMultipleComponent]
public class Appearance_Text : MonoBehaviour
{
    /// <summary>
    /// Each mode has its own color, although obenMode and discordMode default to the same values as
    /// lightMode and darkMode.
    /// </summary>
    public Color lightMode = Color.black;
    public Color darkMode = Color.white;
    public Color obenMode = Color.black;
    public Color discordMode = Color.white;

    public void ChangeColor()
    {
        TextMeshProUGUI text = gameObject.GetComponent<TextMeshProUGUI>();

        if (text == null)
        {
            return;
        }

        if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.lightmode)
            text.color = lightMode;

        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.darkmode)
            text.color = darkMode;

        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.obenmode)
            text.color = obenMode;

        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.discordmode)
            text.color = discordMode;
    }
}
