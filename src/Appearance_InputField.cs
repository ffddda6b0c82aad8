/*
 * Applies one of two ColorBlocks to the TMP_InputField according to the static appearance mode
 * whenever ChangeColor is called. lightmode and obenmode use lightMode, and darkmode and
 * discordmode use darkMode. Other modes change nothing, and a missing input field turns the call
 * into a no-op.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(TMP_InputField))]
[DisallowMultipleComponent]
public class Appearance_InputField : MonoBehaviour
{
    /// <summary>
    /// Unlike the button presets, alpha falls with interaction here: 1 at normal, 0.6 when
    /// highlighted and 0.4 when pressed. selectedColor is identical in both blocks, a blue whose
    /// green channel is 186/255 ≈ 0.73, so focus looks the same in either theme.
    /// </summary>
    [Header("LightMode")]
    public ColorBlock lightMode = new()
    {
        normalColor = new Color(0, 0, 0, 1),
        highlightedColor = new Color(0, 0, 0, 0.6f),
        pressedColor = new Color(0, 0, 0, 0.4f),
        selectedColor = new Color(0, 186f / 255f, 1, 1),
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
        selectedColor = new Color(0, 186f / 255f, 1, 1),
        disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f),
        colorMultiplier = 1f,
        fadeDuration = 0.1f
    };

    public void ChangeColor()
    {
        TMP_InputField inputField = gameObject.GetComponent<TMP_InputField>();
        if (inputField == null)
        {
            return;
        }

        if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.lightmode)
        {
            inputField.colors = lightMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.darkmode)
        {
            inputField.colors = darkMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.obenmode)
        {
            inputField.colors = lightMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.discordmode)
        {
            inputField.colors = darkMode;
        }

    }
}
