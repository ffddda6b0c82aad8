/*
 * Sets the Button's transition colors from one of two inspector ColorBlocks whenever ChangeColor
 * is called, choosing by the static AppearanceManager.selectedAppearanceMode. lightmode and
 * obenmode both take lightMode, and darkmode and discordmode both take darkMode. Any other mode
 * leaves the colors as they are.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[DisallowMultipleComponent]
public class Appearance_Button : MonoBehaviour
{
    /// <summary>
    /// Black tints suit light backgrounds. Alpha climbs from 0.2 at normal to 0.4 when highlighted
    /// and 0.6 when pressed, so the tint deepens as the user interacts. darkMode mirrors this in
    /// white, and both blocks share the same grey disabledColor and 0.1 s fade.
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
        var button = gameObject.GetComponent<Button>();
        if(button == null)
        {
            return;
        }

        if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.lightmode)
        {
            button.colors = lightMode;
        } 
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.darkmode)
        {
            button.colors = darkMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.obenmode)
        {
            button.colors = lightMode;
        } 
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.discordmode)
        {
            button.colors = darkMode;
        }
    }
}
