/*
 * Stores the chosen appearance mode in a static field, then calls ChangeColor on every
 * Appearance_* component of eight kinds. FindObjectsOfTypeAll is used so that inactive objects are
 * found too. The mode is stored before any component is told to recolour.
 */
using UnityEngine;

public class AppearanceManager : MonoBehaviour
{
    public static AccountManager.AppearanceMode selectedAppearanceMode;

    public static void SetAppearanceMode(AccountManager.AppearanceMode appearanceMode)
    {
        selectedAppearanceMode = appearanceMode;
        // Inactive screens are recoloured too, so they open in the chosen mode.
        foreach (Appearance_Button obj in Resources.FindObjectsOfTypeAll<Appearance_Button>()) obj.ChangeColor();
        foreach (Appearance_Dropdown obj in Resources.FindObjectsOfTypeAll<Appearance_Dropdown>()) obj.ChangeColor();
        foreach (Appearance_Image obj in Resources.FindObjectsOfTypeAll<Appearance_Image>()) obj.ChangeColor();
        foreach (Appearance_InputField obj in Resources.FindObjectsOfTypeAll<Appearance_InputField>()) obj.ChangeColor();
        foreach (Appearance_Scrollbar obj in Resources.FindObjectsOfTypeAll<Appearance_Scrollbar>()) obj.ChangeColor();
        foreach (Appearance_Slider obj in Resources.FindObjectsOfTypeAll<Appearance_Slider>()) obj.ChangeColor();
        foreach (Appearance_Text obj in Resources.FindObjectsOfTypeAll<Appearance_Text>()) obj.ChangeColor();
        foreach (Appearance_Toggle obj in Resources.FindObjectsOfTypeAll<Appearance_Toggle>()) obj.ChangeColor();
    }
}
