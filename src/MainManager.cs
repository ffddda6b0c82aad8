/*
 * Boots the application. It sets the first screen layout, hands the error and loading UI to the
 * static handlers, loads user settings or starts first-time setup, checks for updates and keeps a
 * clock text current. When saved settings exist, Awake fetches the user's permission and name from
 * the server before applying every saved setting to toggles and sliders. Otherwise it shows the
 * welcome screen. Start fills credit placeholders, marks unfinished UI, reports online status and
 * OS, and handles news. AfterStart either finishes a pending update by removing an old folder or
 * starts the update check.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainManager : MonoBehaviour {
    public CanvasScaler canvas;

    [Header("Screens")]
    [SerializeField] public GameObject mainMenuScreen;
    [SerializeField] public GameObject schoolcalendarScreen;
    [SerializeField] public GameObject vertretungsplanScreen;
    [SerializeField] public GameObject settingsScreen;
    [SerializeField] public GameObject welcomeScreen;
    [SerializeField] public GameObject calculatorScreen;
    [SerializeField] public GameObject datetimeSubScreenScreen;
    [SerializeField] public GameObject autoUpdateScreen;
    [SerializeField] public GameObject oberstufenBeraterScreen;
    [SerializeField] public GameObject creditsScreen;
    [SerializeField] public GameObject exitButton;
    [SerializeField] public GameObject descriptionScreen;
    [SerializeField] public GameObject loadingScreen;

    [Header("SchoolCalendarScreens")]
    public GameObject calendar_NewEventScreen;
    public GameObject calendar_EventInformationScreen;
    public GameObject calendar_EventSubjectScreen;
    public GameObject calendar_EventTypeScreen;

    [Header("ErrorScreen")]
    public GameObject errorScreen;
    public TextMeshProUGUI txt_infoTitle;
    public TextMeshProUGUI txt_infoMessage;
    public TextMeshProUGUI txt_exceptionMessage;
    public Button bt_actionProceed;
    public TextMeshProUGUI txt_buttonProceed;
    public Button bt_actionOptional;
    public TextMeshProUGUI txt_buttonOptional;
    
    [Header("CreditScreen")]
    [SerializeField] public GameObject ScrollScreen;
    [SerializeField] public GameObject CreditsScreen;
    [SerializeField] public GameObject DatenschutzerklärungScreen;

    [Header("Texts")]
    public TextMeshProUGUI txt_username;
    public TextMeshProUGUI txt_datetime;
    public TextMeshProUGUI txt_updateState;
    /// <summary>
    /// Texts whose {version} and {platform} placeholders LoadCredits fills once at start.
    /// </summary>
    public TextMeshProUGUI[] txt_Credits_Replacements;
    
    [Header("Buttons")]
    [SerializeField] public Button bt_calculator;
    [SerializeField] public Button bt_vertretungsplan;
    [SerializeField] public Button bt_schoolcalendar;
    
    [Header("Toogle")]
    public Toggle toggle_autostart;
    public Toggle toggle_showyesterday;
    public Toggle toggle_showtoday;
    public Toggle toggle_compactMode;
    public Toggle toggle_fullVersion;
    public Toggle toggle_fullScreen;
    public Toggle toggle_autoCompletion;
    public Toggle toggle_insertVariables;
    
    [Header("Slider")]
    public Slider slider_maxDays;
    public Slider slider_maxEvents;
    public Slider slider_refreshTime;
    public Slider slider_decimals;
    public Slider slider_zoom;

    [Header("Scripts")]
    [SerializeField] public AccountManager accountManager;
    [SerializeField] public LanguageManager lanManager;
    [SerializeField] public AppearanceManager appearanceManager;


    /// <summary>
    /// Because this is async void, Unity treats Awake as finished at the first await that suspends.
    /// So Start can run before CheckSettings and LoadSettings complete.
    /// </summary>
    private async void Awake() {
        mainMenuScreen.SetActive(true);
        schoolcalendarScreen.SetActive(false);
        vertretungsplanScreen.SetActive(false);
        settingsScreen.SetActive(false);
        welcomeScreen.SetActive(false);
        datetimeSubScreenScreen.SetActive(false);
        exitButton.SetActive(false);
        autoUpdateScreen.SetActive(false);
        creditsScreen.SetActive(false);
        oberstufenBeraterScreen.SetActive(false);
        calculatorScreen.SetActive(false);
        loadingScreen.SetActive(false);
        calendar_EventInformationScreen.SetActive(false);
        calendar_NewEventScreen.SetActive(false);
        calendar_EventSubjectScreen.SetActive(false);
        calendar_EventTypeScreen.SetActive(false);
        ScrollScreen.SetActive(true);
        CreditsScreen.SetActive(true);
        DatenschutzerklärungScreen.SetActive(false);

        // This must happen in Awake. ExceptionHandler.Start hides errorScreen, and Unity calls
        // every Awake in a scene before any Start.
        ExceptionHandler.errorScreen = errorScreen;
        ExceptionHandler.txt_infoTitle = txt_infoTitle;
        ExceptionHandler.txt_infoMessage = txt_infoMessage;
        ExceptionHandler.txt_exceptionMessage = txt_exceptionMessage;
        ExceptionHandler.txt_buttonOptional = txt_buttonOptional;
        ExceptionHandler.bt_actionOptional = bt_actionOptional;
        ExceptionHandler.txt_buttonProceed = txt_buttonProceed;
        ExceptionHandler.bt_actionProceed = bt_actionProceed;
        LoadingHandler.loadingScreen = loadingScreen;
        // Disabling the Button components stops these two buttons reacting to clicks without
        // hiding them.
        bt_vertretungsplan.enabled = false;
        bt_schoolcalendar.enabled = false;

        // Settings are read no matter which branch runs. Only for an existing user is the token
        // header added to the shared HTTP client, before CheckSettings sends its request with it.
        AccountManager.settings = AccountManager.Settings.Get();
        if (AccountManager.Settings.Exist())
        {
            WebManager.client.DefaultRequestHeaders.Add("token", WebManager.GenerateToken());
            await CheckSettings();

            LoadSettings();
        }
        else
        {
            // First run: the welcome screen replaces the main menu, and the window is set to
            // 960×540 windowed.
            welcomeScreen.SetActive(true);
            mainMenuScreen.SetActive(false);
            accountManager.SetUpWelcomeScreen();
            Screen.SetResolution(960, 540, false);
        }
        // The update screen is shown in both branches. AfterStart or CheckForUpdates hides it
        // again unless an update is required.
        autoUpdateScreen.SetActive(true);
        StartCoroutine(AfterStart());
    }

    private async void Start()
    {
        // This runs before any awaited request, so the credit texts are filled even if a later
        // request throws.
        LoadCredits();
        // FindObjectsOfTypeAll also returns inactive objects, so tagged elements on hidden screens
        // get a description too. Descriptions that already exist are kept.
        foreach (RectTransform obj in Resources.FindObjectsOfTypeAll<RectTransform>())
        {
            if(obj.tag == "AvailableSoon" && !obj.gameObject.TryGetComponent(out GameobjectDescription _))
            {
                GameobjectDescription description = obj.gameObject.AddComponent<GameobjectDescription>();
                description.txtDeutsch = "Bald verfügbar";
                description.txtEnglisch = "Available soon";
            }
        }
        // The clock loop is started without awaiting, so the rest of Start carries on while it
        // runs.
        _ = UpdateDatetime();
        if (AccountManager.Settings.Exist())
        {
            // Registered only for existing users. On quit it saves all settings, then sends a
            // last-online update.
            Application.quitting += async () => {
                AccountManager.Settings.Save(AccountManager.Settings.Type.all, false); 
                await WebManager.ModifyUserRequest(
                    false,  
                    false, 
                    new ModifyUserRequestParameter(WebManager.ModifyUserRequestParameterName.lastonline, WebManager.FormatDatetime()));
            };
            // On each start, sends the current time as last-online together with the operating
            // system name.
            await WebManager.ModifyUserRequest(
                    false, false,
                    new ModifyUserRequestParameter(WebManager.ModifyUserRequestParameterName.lastonline, WebManager.FormatDatetime()),
                    new ModifyUserRequestParameter(WebManager.ModifyUserRequestParameterName.os, SettingsManager.GetOperatingSystem()));
        }
        if (AccountManager.Settings.Exist())
        {
            await WebManager.HandleNews();
        }
        // The result is only printed here. CheckForUpdates, started from AfterStart, is what acts
        // on it.
        var checkResult = await UpdateManager.UpdateAvailable();
        print(checkResult.Item1);
        print(checkResult.Item2.ToString());
    }
    
    private IEnumerator AfterStart()
    {
        // Two end-of-frame waits make sure the update screen is rendered before the file work
        // below runs on the main thread.
        autoUpdateScreen.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // The marker file sits one folder above the data folder. For example, a dataPath of
        // C:/Apps/App/App_Data gives C:/Apps/App/new.txt.
        string path = Application.dataPath.Remove(Application.dataPath.LastIndexOf("/")) + "/new.txt";

        if (System.IO.File.Exists(path))
        {
            // The marker holds the path of a folder to remove. The marker is deleted afterwards,
            // so this branch runs once per installed update.
            string newfolderPath = System.IO.File.ReadAllText(path);
            DeleteFilesInFolder(newfolderPath);
            System.IO.File.Delete(path);
            if (System.IO.File.Exists(string.Format("{0}\\{1}.lnk", System.Environment.SpecialFolder.Startup, Application.productName))) System.IO.File.Delete(string.Format("{0}\\{1}.lnk", System.Environment.SpecialFolder.Startup, Application.productName));
            autoUpdateScreen.SetActive(false);
        }
        else
        {
            // With no marker present, the server version is checked instead. The task is
            // discarded, so the coroutine ends without waiting.
            _ = CheckForUpdates();
        }

    }
    private async Task CheckForUpdates()
    {
        txt_updateState.text = "Searching for Updates";

        var updateCheck = await UpdateManager.UpdateAvailable();
        // Only Difference.older keeps the update screen up and shows the prompt; every other
        // result closes it.
        if (updateCheck.Item1 != UpdateManager.Version.Difference.older)
        {
            autoUpdateScreen.SetActive(false);
            return;
        }
        else
        {
            // showProceed is false, so the only button starts the download and the pop-up offers
            // no way to dismiss it.
            ExceptionHandler.ShowPopUp(LanguageManager.SetText("Update verfügbar", "Update available"), LanguageManager.SetText("Gute Nachrichten! Eine neue Version von SchoolApp mit coolen neuen Funktionen und Fixes ist verfügbar. Du musst SchoolApp aktualisieren, um sie weiter zu benutzen", "Good news! A new version of SchoolApp and many awesome new features and fixes is available. In order to use SchoolApp you need to update it"),
                LanguageManager.SetText("Aktualisieren", "Update"),  async () => await UpdateManager.DownloadUpdates(), false);
        }
    }
    private async Task UpdateDatetime()
    {
        while(true)
        {
            txt_datetime.text = System.DateTime.Now.ToShortTimeString() + "\n" + System.DateTime.Today.ToLongDateString();
            // Waits until the next full minute. At 14:05:20 it waits (60 − 20) × 1000 = 40000 ms,
            // so the text changes near each minute boundary.
            await Task.Delay((60 - System.DateTime.Now.Second) * 1000);
        }
    }
    /// <summary>
    /// Awake awaits this before LoadSettings, so the server's permission and username are in
    /// settings first. On failure the permission drops to basic, and the /n markers in the message
    /// become line breaks in ShowPopUp.
    /// </summary>
    public async Task CheckSettings()
    {
        (HttpRequest, RequestedUserData) findRequest = await WebManager.GetUserRequest();
        if (findRequest.Item1.status.requestSuccess)
        {
            // The server's numeric permission is cast straight to the enum, so its numbering must
            // match PermissionState.
            AccountManager.settings.userdata.permissionState = (AccountManager.PermissionState)findRequest.Item2.permission;
            AccountManager.settings.userdata.username = findRequest.Item2.username;
            AccountManager.Settings.Save(AccountManager.Settings.Type.userdata, false);
        }
        else
        {
            AccountManager.settings.userdata.permissionState = AccountManager.PermissionState.basic;
            AccountManager.Settings.Save(AccountManager.Settings.Type.userdata, false);
            ExceptionHandler.ShowPopUp(LanguageManager.SetText("Verbindung fehlgeschlagen", "Connection failed"),
                LanguageManager.SetText("Deine Einstellungen konnten nicht geladen werden./nÜberprüfe deine Internetverbindung und probiere es erneut.", "Your settings could not be loaded./nCheck your connection to the internet and try again later."), "");

        }
    }
    /// <summary>
    /// Each enum value indexes its toggle array. toggles_language, toggles_appearance and
    /// toggles_permission must therefore list their options in enum order, and an out-of-range
    /// value throws.
    /// </summary>
    public void LoadSettings()
    {
        AccountManager.Settings settings = AccountManager.settings;
        
        txt_username.text = settings.userdata.username;
        SettingsManager settingsManager = FindObjectOfType<SettingsManager>();
        settingsManager.toggles_language[(int)settings.userdata.language].isOn = true;
        settingsManager.toggles_appearance[(int)settings.userdata.appearance].isOn = true;
        settingsManager.toggles_permission[(int)settings.userdata.permissionState].isOn = true;
        settingsManager.SetLanguage((int)settings.userdata.language);
        settingsManager.SetAppearanceMode((int)settings.userdata.appearance);
        settingsManager.SetMainMenuButtons();
        settingsManager.SaveFullScreen(settings.userdata.fullScreen);

        // The autostart state comes from whether a shortcut named after the product exists in the
        // startup folder. The saved flag is then overwritten to match.
        toggle_autostart.isOn = System.IO.File.Exists(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup), Application.productName + ".lnk"));
        settings.userdata.autoStart = toggle_autostart.isOn;
        toggle_showtoday.isOn = settings.schoolCalendar.showToday;
        toggle_showyesterday.isOn = settings.schoolCalendar.showYesterday;
        toggle_compactMode.isOn = settings.schoolCalendar.compactMode;
        toggle_fullVersion.isOn = settings.vertretungsplan.fullVersion;
        toggle_fullScreen.isOn = settings.userdata.fullScreen;
        toggle_autoCompletion.isOn = settings.calculator.autoCompletion;
        toggle_insertVariables.isOn = settings.calculator.insertVariables;

        slider_maxDays.value = settings.schoolCalendar.maxDays;
        slider_maxEvents.value = settings.schoolCalendar.maxEvents;
        slider_refreshTime.value = settings.schoolCalendar.calendarRefreshTimeSpan;
        slider_decimals.value = settings.calculator.decimals;
        slider_zoom.value = settings.userdata.zoom;
        // Called only after slider_zoom has received the saved zoom value.
        settingsManager.Screen_SaveZoom();
    }
    private void LoadCredits()
    {
        // Once replaced, the placeholders are gone, so a second call changes nothing. For example,
        // version 1.4.2 turns {version} into v1.4.2.
        foreach (var obj in txt_Credits_Replacements)
        {
            obj.text = obj.text.Replace("{version}", "v" + Application.version).Replace("{platform}", Application.platform.ToString());
        }
    }
    public void Quit()
    {
        Application.Quit();
    }
    /// <summary>
    /// Works depth-first: files first, then each subfolder recursively, then the folder itself,
    /// which Directory.Delete removes only once it is empty. A failure inside a subfolder is caught
    /// there, so its sibling folders are still processed. The parent, still not empty, then fails
    /// to delete, and that exception is swallowed as well.
    /// </summary>
    void DeleteFilesInFolder(string folderPath)
    {
        try
        {
            foreach (string file in System.IO.Directory.GetFiles(folderPath))
            {
                System.IO.File.Delete(file);
            }

            foreach (string subdir in System.IO.Directory.GetDirectories(folderPath))
            {
                DeleteFilesInFolder(subdir);
            }

            System.IO.Directory.Delete(folderPath);
        }
        catch {}
    }
}
