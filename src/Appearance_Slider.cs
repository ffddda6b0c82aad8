/*
 * Picks the Slider's ColorBlock from the static appearance mode on each ChangeColor call.
 * lightmode and obenmode share lightMode, and darkmode and discordmode share darkMode. If the mode
 * matches none of these, or the slider is missing, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
[DisallowMultipleComponent]
public class Appearance_Slider : MonoBehaviour
{
    /// <summary>
    /// The block is opaque black when at rest and when selected. Highlighting lowers alpha to 0.6
    /// and pressing lowers it to 0.4. darkMode is the white counterpart, and both blocks share the
    /// grey disabled color.
    /// </summary>
    [Header("LightMode")]
    public ColorBlock lightMode = new()
    {
        normalColor = new Color(0, 0, 0, 1),
        highlightedColor = new Color(0, 0, 0, 0.6f),
        pressedColor = new Color(0, 0, 0, 0.4f),
        selectedColor = new Color(0, 0, 0, 1),
        disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f),
        colorMultiplier = 1f,
        fadeDuration = 0.1f
    };
    [Header("DarkMode")]
    public ColorBlock darkMode = new()
    {
        normalColor = new Color(1, 1, 1, 1),
        highlightedColor = new Color(1, 1, 1, 0.6f),
        pressedColor = new Color(1, 1, 1, 0.4f),
        selectedColor = new Color(1, 1, 1, 1),
        disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f),
        colorMultiplier = 1f,
        fadeDuration = 0.1f
    };

    public void ChangeColor()
    {
        Slider slider = gameObject.GetComponent<Slider>();
        if (slider == null)
        {
            return;
        }

        if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.lightmode)
        {
            slider.colors = lightMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.darkmode)
        {
            slider.colors = darkMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.obenmode)
        {
            slider.colors = lightMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.discordmode)
        {
            slider.colors = darkMode;
        }
    }
}
