using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts' own rules, run in this process on the Unity stand-in.
public class ScriptTests
{
    /// <summary>
    /// The object is named after the type. Any other component a script needs can only come from
    /// its RequireComponent attributes, which the stub's AddComponent adds first.
    /// </summary>
    static T Make<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    [Fact]
    public void EachAppearanceModeRecoloursEachKindOfControl()
    {
        Appearance_Button button = Make<Appearance_Button>();
        Appearance_Dropdown dropdown = Make<Appearance_Dropdown>();
        Appearance_InputField inputField = Make<Appearance_InputField>();
        Appearance_Scrollbar scrollbar = Make<Appearance_Scrollbar>();
        Appearance_Slider slider = Make<Appearance_Slider>();
        Appearance_Toggle toggle = Make<Appearance_Toggle>();
        Image checkmark = new GameObject("Checkmark", typeof(Image)).GetComponent<Image>();
        // The checkmark under the toggle is expected to take the toggle's normal colour.
        checkmark.transform.SetParent(toggle.transform);
        Appearance_Image image = Make<Appearance_Image>();
        Appearance_Text text = Make<Appearance_Text>();
        // Only images and texts have colours for every mode, so only they get distinct colours for
        // the last two.
        image.obenMode = text.obenMode = new Color(1, 0, 0);
        image.discordMode = text.discordMode = new Color(0, 0, 1);

        foreach (AccountManager.AppearanceMode mode in Enum.GetValues(typeof(AccountManager.AppearanceMode)))
        {
            AppearanceManager.SetAppearanceMode(mode);
            // Controls with two colour sets use the dark set for both dark modes.
            bool dark = mode == AccountManager.AppearanceMode.darkmode || mode == AccountManager.AppearanceMode.discordmode;
            Assert.Equal(dark ? button.darkMode : button.lightMode, button.GetComponent<Button>().colors);
            Assert.Equal(dark ? dropdown.darkMode : dropdown.lightMode, dropdown.GetComponent<TMP_Dropdown>().colors);
            Assert.Equal(dark ? inputField.darkMode : inputField.lightMode, inputField.GetComponent<TMP_InputField>().colors);
            Assert.Equal(dark ? scrollbar.darkMode : scrollbar.lightMode, scrollbar.GetComponent<Scrollbar>().colors);
            Assert.Equal(dark ? slider.darkMode : slider.lightMode, slider.GetComponent<Slider>().colors);
            Assert.Equal(dark ? toggle.darkMode : toggle.lightMode, toggle.GetComponent<Toggle>().colors);
            Assert.Equal(dark ? toggle.darkMode.normalColor : toggle.lightMode.normalColor, checkmark.color);
            // The array is indexed by (int)mode, so its order must match the enum; mode 2, for
            // example, expects obenMode.
            Assert.Equal(new[] { image.lightMode, image.darkMode, image.obenMode, image.discordMode }[(int)mode], image.GetComponent<Image>().color);
            Assert.Equal(new[] { text.lightMode, text.darkMode, text.obenMode, text.discordMode }[(int)mode], text.GetComponent<TextMeshProUGUI>().color);
        }
    }

    [Fact]
    public void LanguageSwitchRelabelsHiddenScreensToo()
    {
        // Settings are static, so they are reset here in case another test changed the language.
        AccountManager.settings = new AccountManager.Settings();
        GameObject screen = new("screen");
        // The label sits under an inactive object, so a lookup limited to active objects would
        // miss it.
        screen.SetActive(false);
        Language label = Make<Language>();
        label.transform.SetParent(screen.transform);
        label.txtDeutsch = "Einstellungen";
        label.txtEnglisch = "Settings";
        SettingsManager settings = Make<SettingsManager>();

        settings.SetLanguage((int)AccountManager.Languages.english);
        Assert.Equal("Settings", label.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Settings", LanguageManager.SetText("Einstellungen", "Settings"));
        settings.SetLanguage((int)AccountManager.Languages.deutsch);
        Assert.Equal("Einstellungen", label.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Einstellungen", LanguageManager.SetText("Einstellungen", "Settings"));
    }

    [Fact]
    public void VersionsCompareFromMajorToRevision()
    {
        UpdateManager.Version current = new("1.2.3.4");
        // The trailing newline, as read from a file, still compares as equal.
        Assert.Equal(UpdateManager.Version.Difference.equal, current.Compare(new("1.2.3.4\n")));
        Assert.Equal(UpdateManager.Version.Difference.older, current.Compare(new("2.0.0.0")));
        // Parts are compared from the left: minor 2 against 1 decides "later", although the third
        // part 3 is below 9.
        Assert.Equal(UpdateManager.Version.Difference.later, current.Compare(new("1.1.9.9")));
        Assert.Equal(UpdateManager.Version.Difference.older, current.Compare(new("1.2.4.0")));
        Assert.Equal(UpdateManager.Version.Difference.later, current.Compare(new("1.2.3.3")));
    }

    [Fact]
    public void PopUpShowsItsTextsAndButtons()
    {
        AccountManager.settings = new AccountManager.Settings();
        // The pop-up's controls are static fields, so they are filled in by hand before each use.
        ExceptionHandler.errorScreen = new GameObject("errorScreen");
        ExceptionHandler.txt_infoTitle = Make<TextMeshProUGUI>();
        ExceptionHandler.txt_infoMessage = Make<TextMeshProUGUI>();
        ExceptionHandler.txt_exceptionMessage = Make<TextMeshProUGUI>();
        ExceptionHandler.txt_buttonOptional = Make<TextMeshProUGUI>();
        ExceptionHandler.txt_buttonProceed = Make<TextMeshProUGUI>();
        ExceptionHandler.bt_actionOptional = Make<Button>();
        ExceptionHandler.bt_actionProceed = Make<Button>();
        ExceptionHandler.errorScreen.SetActive(false);

        // "/n" in the message becomes a real line break; the third argument does not reach the
        // exception text, which stays empty.
        ExceptionHandler.ShowPopUp("Title", "one/ntwo", "details");
        Assert.True(ExceptionHandler.errorScreen.activeSelf);
        Assert.Equal("Title", ExceptionHandler.txt_infoTitle.text);
        Assert.Equal("one\ntwo", ExceptionHandler.txt_infoMessage.text);
        Assert.Equal("", ExceptionHandler.txt_exceptionMessage.text);

        int clicks = 0;
        ExceptionHandler.ShowPopUp("Update available", "message", "Update", () => clicks++);
        Assert.Equal("Update", ExceptionHandler.txt_buttonOptional.text);
        ExceptionHandler.bt_actionOptional.onClick.Invoke();
        Assert.Equal(1, clicks);
        ExceptionHandler.bt_actionProceed.onClick.Invoke();
        Assert.False(ExceptionHandler.errorScreen.activeSelf);

        ExceptionHandler.ShowPopUp("Again", "message", "Other", () => clicks += 10, false);
        ExceptionHandler.bt_actionOptional.onClick.Invoke();
        // 11 rather than 12 shows that the earlier listener was removed when the pop-up was
        // reused.
        Assert.Equal(11, clicks);
        // Passing false as the last argument hides the proceed button.
        Assert.False(ExceptionHandler.bt_actionProceed.gameObject.activeSelf);
    }
}
