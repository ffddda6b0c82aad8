/*
 * Gives the TMP_Dropdown the ColorBlock that matches the static appearance mode when ChangeColor
 * runs. lightmode and obenmode map to lightMode, and darkmode and discordmode map to darkMode. An
 * unlisted mode, or a missing dropdown component, leaves the colors unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TMP_Dropdown))]
[DisallowMultipleComponent]
public class Appearance_Dropdown : MonoBehaviour
{
    /// <summary>
    /// These use the same alpha ladder as the other selectable presets: 0.2, 0.4 and 0.6 for
    /// normal, highlighted and pressed, in black here and in white for darkMode.
    /// </summary>
    [Header("LightMode")]
    public ColorBlock lightMode = new()
    {
        normalColor = new Color(0, 0, 0, 0.2f),
        highlightedColor = new Color(0, 0, 0, 0.4f),
        pressedColor = new Color(0, 0, 0, 0.6f),
        selectedColor = new Color(0, 0, 0, 0.2f),
        disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f),
        colorMultiplier = 1f,
        fadeDuration = 0.1f
    };
    [Header("DarkMode")]
    public ColorBlock darkMode = new()
    {
        normalColor = new Color(1, 1, 1, 0.2f),
        highlightedColor = new Color(1, 1, 1, 0.4f),
        pressedColor = new Color(1, 1, 1, 0.6f),
        selectedColor = new Color(1, 1, 1, 0.2f),
        disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f),
        colorMultiplier = 1f,
        fadeDuration = 0.1f
    };

    public void ChangeColor()
    {
        TMP_Dropdown dropdown = gameObject.GetComponent<TMP_Dropdown>();
        if (dropdown == null)
        {
            return;
        }

        // ColorBlock is a struct, so the assignment stores a copy. Later edits to lightMode or
        // darkMode only appear after ChangeColor is called again.
        if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.lightmode)
        {
            dropdown.colors = lightMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.darkmode)
        {
            dropdown.colors = darkMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.obenmode)
        {
            dropdown.colors = lightMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.discordmode)
        {
            dropdown.colors = darkMode;
        }
    }
}
