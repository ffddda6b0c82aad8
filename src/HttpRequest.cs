/*
 * Wraps a single GET through the shared WebManager.client. GetStringAsync shows the loading screen
 * if asked, stores the body in content and the outcome in status.requestSuccess, and turns any
 * failure into a failed status. Unless the request is silent, a failure also shows the error
 * screen. It returns the request itself, so a caller awaits it once and then reads both content
 * and status.
 */
using System;
using System.Threading.Tasks;

public class HttpRequest
{
    public string url;
    public bool showLoadingScreen;
    public bool silent;
    public string content;
    public Status status = new();

    public HttpRequest(string url, bool showLoadingScreen = true, bool silent = false)
    {
        this.url = url;
        this.showLoadingScreen = showLoadingScreen;
        this.silent = silent;
    }

    public async Task<HttpRequest> GetStringAsync()
    {
        if (showLoadingScreen) LoadingHandler.ShowScreen();
        try
        {
            content = await WebManager.client.GetStringAsync(url);
            status.requestSuccess = true;
        }
        catch (Exception e)
        {
            status.requestSuccess = false;
            if (!silent) ExceptionHandler.ShowErrorScreen(new ExceptionData(LanguageManager.SetText("Verbindung fehlgeschlagen", "Connection failed"),
                LanguageManager.SetText("Die Anfrage an den Server ist fehlgeschlagen./nÜberprüfe deine Internetverbindung und probiere es erneut.", "The request to the server failed./nCheck your connection to the internet and try again later."), e));
        }
        // The catch does not rethrow, so the loading screen is also hidden after a failure.
        if (showLoadingScreen) LoadingHandler.ShowScreen(false);
        return this;
    }

    public class Status
    {
        public bool requestSuccess;
    }
}
