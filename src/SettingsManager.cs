/*
 * Handlers for the settings controls. Each handler writes its value into
 * AccountManager.settings.userdata and applies it through LanguageManager, AppearanceManager, the
 * screen or the canvas scale. Only the full-screen and zoom handlers save the userdata file here.
 * SetMainMenuButtons reads the permission to enable or disable the two plan buttons, so it has to
 * run again whenever the permission changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    [Header("Toggles")]
    // In enum order: the enum values are the indexes.
    public Toggle[] toggles_language;
    public Toggle[] toggles_appearance;
    public Toggle[] toggles_permission;

    public void SetLanguage(int language)
    {
        // The int comes from the toggle's position in toggles_language: 0 gives deutsch, 1 gives
        // english.
        AccountManager.settings.userdata.language = (AccountManager.Languages)language;
        LanguageManager.SetLanguage(AccountManager.settings.userdata.language);
    }
    public void SetAppearanceMode(int appearance)
    {
        AccountManager.settings.userdata.appearance = (AccountManager.AppearanceMode)appearance;
        AppearanceManager.SetAppearanceMode(AccountManager.settings.userdata.appearance);
    }
    public void SetMainMenuButtons()
    {
        // The school's plans are open only to users above basic.
        MainManager manager = FindObjectOfType<MainManager>();
        // Relies on the enum order, which is the server's numbering: verified (1) > basic (0)
        // enables both buttons.
        bool permitted = AccountManager.settings.userdata.permissionState > AccountManager.PermissionState.basic;
        manager.bt_vertretungsplan.enabled = permitted;
        manager.bt_schoolcalendar.enabled = permitted;
    }
    public void SaveFullScreen(bool fullScreen)
    {
        Screen.fullScreen = fullScreen;
        AccountManager.settings.userdata.fullScreen = fullScreen;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata, false);
    }
    public void Screen_SaveZoom()
    {
        MainManager manager = FindObjectOfType<MainManager>();
        // The slider value is both the live canvas scale and the saved zoom: 1.5 makes the canvas
        // one and a half times its size and stores 1.5.
        manager.canvas.scaleFactor = manager.slider_zoom.value;
        AccountManager.settings.userdata.zoom = manager.slider_zoom.value;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata, false);
    }
    public static string GetOperatingSystem()
    {
        return System.Environment.OSVersion.ToString();
    }
}
