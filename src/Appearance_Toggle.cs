/*
 * Recolors a Toggle and its checkmark image for the current appearance mode when ChangeColor is
 * called. The Toggle gets lightMode for lightmode and obenmode, and darkMode for darkmode and
 * discordmode. The checkmark takes that block's normalColor, so it matches the toggle at rest:
 * with the defaults, opaque black or opaque white.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[DisallowMultipleComponent]
public class Appearance_Toggle : MonoBehaviour
{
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
        Toggle toggle = gameObject.GetComponent<Toggle>();

        // Searches the toggle and its children for an Image named exactly "Checkmark". The loop
        // does not break, so when several match, the last one wins. The default
        // GetComponentsInChildren skips inactive children.
        Image checkmark = null;
        foreach (Image img in toggle.GetComponentsInChildren<Image>())
        {
            if (img.name == "Checkmark")
            {
                checkmark = img;
            }
        }
        
        if (toggle == null)
        {
            return;
        }

        if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.lightmode)
        {
            toggle.colors = lightMode;

            // Without a checkmark only the toggle colors change. This return ends the method
            // before the image is touched.
            if (checkmark == null)
            {
                return;
            }

            // normalColor has alpha 1 in both default blocks, so the check stays fully visible.
            checkmark.color = lightMode.normalColor;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.darkmode)
        {
            toggle.colors = darkMode;
            if (checkmark == null)
            {
                return;
            }
            checkmark.color = darkMode.normalColor;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.obenmode)
        {
            toggle.colors = lightMode;

            if (checkmark == null)
            {
                return;
            }

            checkmark.color = lightMode.normalColor;
        } 
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.discordmode)
        {
            toggle.colors = darkMode;

            if (checkmark == null)
            {
                return;
            }

            checkmark.color = darkMode.normalColor;
        }
    }
}
