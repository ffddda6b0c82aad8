/*
 * Turns Unity error and exception log messages into a modal error pop-up and, outside the editor,
 * sends an error report. The static UI fields must be assigned before Start runs, because Start
 * hides errorScreen at once; MainManager.Awake assigns them. Log callbacks build an ExceptionData
 * and hand it to ShowErrorScreen, which shows the pop-up and then forwards the data to
 * DiscordWebhook and WebManager. Other code also calls the ShowPopUp overloads directly, for plain
 * messages and for two-button prompts.
 */
using System;
using System.Net.NetworkInformation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExceptionHandler : MonoBehaviour
{
    /// <summary>
    /// Every pop-up shares these fields, so each ShowPopUp call overwrites the same texts and
    /// replaces any earlier message.
    /// </summary>
    public static GameObject errorScreen;
    public static TextMeshProUGUI txt_infoTitle;
    public static TextMeshProUGUI txt_infoMessage;
    public static TextMeshProUGUI txt_exceptionMessage;
    public static Button bt_actionProceed;
    public static TextMeshProUGUI txt_buttonProceed;
    public static Button bt_actionOptional;
    public static TextMeshProUGUI txt_buttonOptional;

    // Start is called before the first frame update
    void Start()
    {
        errorScreen.SetActive(false);
        Application.logMessageReceived += _onLogMessageReceived;
    }

    private void _onLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        // Assert, Warning and Log entries are ignored. The Debug.LogError in ThrowLogError also
        // lands here, so that method opens the error screen indirectly.
        if (type == LogType.Error || type == LogType.Exception)
        {
            ShowErrorScreen(new ExceptionData()
            {
                exceptionMessage = condition,
                infoTitle = LanguageManager.SetText("Ein unbekannter Fehler ist aufgetreten", "An unknown error occured"),
                infoMessage = LanguageManager.SetText("Falls der Fehler weiterhin bestehen sollte, kontaktiere die Entwickler und melde das Problem.", "If the error persists, contact die developers and report the error."),
                exceptionStackTrace = stackTrace
            }, true);
        }
    }

    /// <summary>
    /// The null fallbacks apply only when a field was set to null on purpose, since ExceptionData
    /// starts with placeholder texts. In the editor the method returns after the pop-up, so no
    /// report is sent. Being async void, it cannot be awaited, and the report is posted after the
    /// caller has moved on.
    /// </summary>
    public static async void ShowErrorScreen(ExceptionData e, bool showPopUp = true)
    {
        if (showPopUp) ShowPopUp(e.infoTitle == null ? LanguageManager.SetText("Ein Fehler ist aufgretreten", "An Error occured") : e.infoTitle,
                e.infoMessage == null ? LanguageManager.SetText("Etwas ist schiefgelaufen... Versuch es später erneut!", "Something went wrong... Try again later!") : e.infoMessage,
                e.exceptionMessage == null ? string.Empty : "Details: " + e.exceptionMessage);
        if (Application.isEditor) return;
        DiscordWebhook.SendErrorReport(e);
        await WebManager.PostErrorReport(e);
    }
    /// <summary>
    /// Writes a plain log line and then an error line. The error line reaches
    /// _onLogMessageReceived, which shows the generic unknown-error pop-up.
    /// </summary>
    public static void ThrowLogError(ExceptionData e)
    {
        Debug.Log(e.infoTitle + " | " + e.exceptionMessage);
        Debug.LogError(e.exceptionMessage + " | " + e.exceptionStackTrace);
    }

    /// <summary>
    /// Leaves both buttons as the last call set them, including their listeners and visibility. The
    /// two characters "/n" become real line breaks, so "a/nb" shows on two lines. details is shown
    /// only when running in the editor.
    /// </summary>
    public static void ShowPopUp(string title, string message = "", string details = "")
    {

        txt_infoTitle.text = title;
        txt_infoMessage.text = message.Replace("/n", "\n");
        txt_exceptionMessage.text = Application.isEditor ? details : "";

        errorScreen.SetActive(true);
    }
    /// <summary>
    /// The optional button is always rewired. Clearing its listeners first keeps handlers from
    /// earlier pop-ups from also firing. With showProceed false the proceed button is hidden, and
    /// only the optional action is left.
    /// </summary>
    public static void ShowPopUp(string title, string message, string optionalButton, UnityEngine.Events.UnityAction optionalAction, bool showProceed = true, string buttonProceed = null, UnityEngine.Events.UnityAction actionProceed = null)
    {
        txt_infoTitle.text = title;
        txt_infoMessage.text = message.Replace("/n", "\n");

        txt_buttonOptional.text = optionalButton;
        bt_actionOptional.onClick.RemoveAllListeners();
        bt_actionOptional.onClick.AddListener(optionalAction);
        if (showProceed)
        {
            bt_actionProceed.gameObject.SetActive(true);
            bt_actionProceed.onClick.RemoveAllListeners();
            // Without an action the proceed button closes the pop-up; a given label replaces the
            // button's text.
            if (buttonProceed != null) txt_buttonProceed.text = buttonProceed;
            if (actionProceed == null) bt_actionProceed.onClick.AddListener(() => errorScreen.SetActive(false));
            else bt_actionProceed.onClick.AddListener(actionProceed);
        }
        else bt_actionProceed.gameObject.SetActive(false);

        errorScreen.SetActive(true);
    }
    public static bool InternetAvailability(Action action = null)
    {
        // Both the OS network check and Unity's reachability must pass. If either fails, the
        // method shows the connection pop-up, runs action if one was given, and returns false.
        if (NetworkInterface.GetIsNetworkAvailable() && Application.internetReachability != NetworkReachability.NotReachable) return true;
        ShowPopUp(LanguageManager.SetText("Verbindung fehlgeschlagen", "Connection failed"), LanguageManager.SetText("Du musst für diese Aktion mit dem Internet verbunden sein.", "You need to establish a connection to the internet for this action"), "");
        if (action != null) action();
        return false;
    }
}
public class LoadingHandler
{
    /// <summary>
    /// Must be assigned before ShowScreen is used; MainManager.Awake sets it.
    /// </summary>
    public static GameObject loadingScreen;

    public static void ShowScreen(bool active = true)
    {
        loadingScreen.SetActive(active);
    }
}
public class ExceptionData
{
    /// <summary>
    /// These placeholder texts remain for any value that neither the constructor nor an object
    /// initializer sets.
    /// </summary>
    public string infoTitle = "_No Title provided_";
    public string infoMessage = "_No Description provided_";
    public string exceptionMessage = "_No Message provided_";
    public string exceptionStackTrace = "_No Stacktrace provided_";


    /// <summary>
    /// Only non-null arguments overwrite the defaults. An exception fills both the message and the
    /// stack trace.
    /// </summary>
    public ExceptionData(string title = null, string message = null, Exception e = null)
    {
        if (title != null) infoTitle = title;
        if (message != null) infoMessage = message;
        if (e != null)
        {
            exceptionMessage = e.Message;
            exceptionStackTrace = e.StackTrace;
        }
    }
}
public class ExceptionHandledData
{
    public bool exceptionOccured;
    public object[] args = new object[0];

    /// <summary>
    /// A call with only the flag gets an empty args array through params. Otherwise args holds the
    /// array the caller passed.
    /// </summary>
    public ExceptionHandledData(bool exception = false, params object[] args)
    {
        exceptionOccured = exception;
        this.args = args;
    }
}
