/*
 * Recolors the Image from four inspector colors, one per appearance mode, each time ChangeColor is
 * called. It reads the mode from the static AppearanceManager.selectedAppearanceMode.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[DisallowMultipleComponent]
public class Appearance_Image : MonoBehaviour
{

    /// <summary>
    /// obenMode and discordMode are set apart from lightMode and darkMode here, although by default
    /// they repeat black and white.
    /// </summary>
    public Color lightMode = Color.black;
    public Color darkMode = Color.white;
    public Color obenMode = Color.black;
    public Color discordMode = Color.white;


    public void ChangeColor()
    {
       Image image = gameObject.GetComponent<Image>();

        // A mode not matched below keeps the image's current color.
        if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.lightmode)
        {
            image.color = lightMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.darkmode)
        {
            image.color = darkMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.obenmode)
        {
            image.color = obenMode;
        }
        else if (AppearanceManager.selectedAppearanceMode == AccountManager.AppearanceMode.discordmode)
        {
            image.color = discordMode;
        }
    }
}
