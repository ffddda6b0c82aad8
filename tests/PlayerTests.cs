/*
 * End-to-end tests, each with its own App: they write settings or server files, start the player,
 * send it command lines such as call, hover, click, show and quit, and check both what the player
 * prints and which files it leaves behind. Tests that start no server check the player's offline
 * behaviour, and the others check what it fetches from the server and reports to it. The two
 * update tests work as a pair: the first expects new.txt in the new install, and the second plants
 * such a file to check the clean-up.
 */
using System;
using System.IO;
using Xunit;

// The jobs run from the start, as a user runs them: the player's scene with its input lines.
public class PlayerTests
{
    /// <summary>
    /// These are the forms Color.ToString prints for black and white.
    /// </summary>
    const string black = "RGBA(0.000, 0.000, 0.000, 1.000)", white = "RGBA(1.000, 1.000, 1.000, 1.000)";
    /// <summary>
    /// The second test reads these values back as English, dark mode and zoom 1.5.
    /// </summary>
    const string existingUser = "{ \"username\": \"Max\", \"language\": 1, \"appearance\": 1, \"permissionState\": 1, \"zoom\": 1.5 }";

    [Fact]
    public void FirstRunOpensTheWelcomeScreenAndSavedSettingsAreReadBack()
    {
        using App app = new();
        app.Start();
        // With no settings file, the player shows the welcome screen in a 960x540 window and has
        // no main menu yet.
        string shown = app.ShowUntil("welcomeScreen");
        Assert.Contains("Screen 960x540 windowed", shown);
        Assert.Contains("\"Willkommen bei SchoolApp\" " + black, shown);
        Assert.DoesNotContain("mainMenuScreen", shown);

        app.Send("call SettingsManager.SetLanguage 1");
        app.Send("call SettingsManager.SaveFullScreen true");
        // Quitting and starting again checks that the language and full-screen choices were saved
        // and are read back.
        app.Send("quit");
        app.WaitForQuit();
        app.Start();
        // No server runs here, so waiting for "Connection failed" ensures the start-up has
        // finished.
        shown = app.ShowUntil("Connection failed");
        Assert.Contains("Screen 1920x1080 full screen", shown);
        Assert.Contains("\"Main menu\"", shown);
    }

    [Fact]
    public void ExistingUserWithoutServerGetsTheFallback()
    {
        using App app = new();
        // existingUser has a single closing brace, so this appends "fullScreen": false as one more
        // field.
        app.WriteSettings(existingUser.Replace("}", ", \"fullScreen\": false }"));
        File.WriteAllText(Path.Combine(app.Settings, "schoolCalendar.json"), "{ \"maxDays\": 21 }");
        app.Start();
        // Activating the settings screen makes its controls appear in the output of "show".
        app.Send("call settingsScreen.SetActive true");
        string shown = app.ShowUntil("Connection failed");
        Assert.Contains("Screen 1920x1080 windowed, zoom 1.5", shown);
        Assert.Contains("txt_username \"Max\"", shown);
        Assert.Contains("\"Main menu\" " + white, shown);
        Assert.Contains("english " + white + " on", shown);
        Assert.Contains("darkmode " + white + " on", shown);
        Assert.Contains("basic " + white + " on", shown);
        Assert.Contains("slider_maxDays " + white + " 21", shown);
        // Without a server, the permission falls back: the button is shown disabled at alpha 0.2
        // and permissionState 1 is saved as 0.
        Assert.Contains("bt_vertretungsplan RGBA(1.000, 1.000, 1.000, 0.200) disabled", shown);
        Assert.Contains("\"permissionState\": 0", File.ReadAllText(Path.Combine(app.Settings, "userdata.json")));
        Assert.DoesNotContain("[Error]", app.Output);
        Assert.DoesNotContain("[Exception]", app.Output);
    }

    [Fact]
    public void MainMenuShowsClockCreditsPrivacyAndTooltips()
    {
        using App app = new();
        app.WriteSettings(existingUser);
        app.Start();
        app.Send("call creditsScreen.SetActive true");
        app.Send("call DatenschutzerklärungScreen.SetActive true");
        app.Send("hover bt_calculator");
        // The tooltip is an instantiated copy, hence the "(Clone)" suffix that the stub adds.
        string shown = app.ShowUntil("descriptionScreen(Clone)");
        Assert.Contains(DateTime.Today.ToLongDateString(), shown);
        Assert.Contains("\"SchoolApp v1.0.0.0\"", shown);
        // The stub reports LinuxPlayer whenever the OS platform is Unix.
        Assert.Contains("\"LinuxPlayer\"", shown);
        Assert.Contains("<b><smallcaps><size=50>Datenschutzerklärung</b></smallcaps></size>", shown);
        Assert.DoesNotContain("<sub:>", shown);
        Assert.Contains("txt_description \"Available soon\"", shown);

        // "hover" with no name ends the hover, and the tooltip copy has to disappear.
        app.Send("hover");
        app.ShowUntil(s => s.Contains("mainMenuScreen") && !s.Contains("descriptionScreen(Clone)"));
        app.Send("call SettingsManager.SetLanguage 0");
        app.Send("call SettingsManager.SetAppearanceMode 0");
        app.Send("hover bt_calculator");
        // Language 0 and appearance 0 give German text in black on the new tooltip.
        app.ShowUntil("txt_description \"Bald verfügbar\" " + black);
        app.Send("quit");
        app.WaitForQuit();
    }

    [Fact]
    public void ServerGivesUserAndNewsAndTakesReportsAndLastOnline()
    {
        using App app = new();
        File.WriteAllText(Path.Combine(app.Server, "news.json"), "{ \"title\": \"Neuigkeiten\", \"message\": \"Morgen ist schulfrei.\" }");
        app.StartServer("1.0.0.0");
        // An empty user with permission 0 checks that the server's entry supplies the name Max and
        // permission 1.
        app.WriteSettings("{ \"username\": \"\", \"permissionState\": 0 }");
        app.Start();
        string shown = app.ShowUntil(s => s.Contains("Neuigkeiten") && !s.Contains("autoUpdateScreen"));
        Assert.Contains("txt_username \"Max\"", shown);
        Assert.DoesNotContain("disabled", shown);
        Assert.Contains("\"permissionState\": 1", File.ReadAllText(Path.Combine(app.Settings, "userdata.json")));
        string users = Path.Combine(app.Server, "users.json");
        // The player's online report is awaited through the "os" field it adds to the user entry.
        App.WaitFor(() => File.ReadAllText(users).Contains("\"os\""));
        string startedOnline = File.ReadAllText(users);

        // This call is expected to end in a NullReferenceException that shows the German
        // unknown-error pop-up and is reported to both server files.
        app.Send("call CreditsManager.ContactDeveloper Nobody");
        app.ShowUntil("Ein unbekannter Fehler ist aufgetreten");
        App.WaitFor(() => File.Exists(Path.Combine(app.Server, "errors.txt")) && File.Exists(Path.Combine(app.Server, "webhook.txt")));
        Assert.Contains("NullReferenceException", File.ReadAllText(Path.Combine(app.Server, "errors.txt")));
        Assert.Contains("NullReferenceException", File.ReadAllText(Path.Combine(app.Server, "webhook.txt")));

        System.Threading.Thread.Sleep(1000);
        app.Send("quit");
        app.WaitForQuit();
        // Quitting must change the user entry again and leave calculator.json in the settings.
        Assert.NotEqual(startedOnline, File.ReadAllText(users));
        Assert.True(File.Exists(Path.Combine(app.Settings, "calculator.json")));
    }

    [Fact]
    public void UpdateInstallsTheNewVersionBesideTheOld()
    {
        using App app = new();
        string release = Path.Combine(app.Server, "release"), installed = Path.Combine(app.root, "SchoolApp-1.0.0.1");
        Directory.CreateDirectory(Path.Combine(release, "SchoolApp_Data"));
        // The new version is a program that ends at once.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Server.exe"), Path.Combine(release, "SchoolApp.exe"));
        File.WriteAllText(Path.Combine(release, "SchoolApp_Data", "Datenschutzerklärung.txt"), "");
        // A shortcut in the working folder, beside the one on the desktop, must also be rewritten
        // to the new version.
        File.WriteAllText(Path.Combine(app.root, "SchoolApp.lnk"), "");
        app.StartServer("1.0.0.1");
        app.WriteSettings(existingUser);
        app.Start();
        app.ShowUntil("Update available");
        // This clicks the optional button of the update pop-up, which starts the update.
        app.Send("click bt_actionOptional");
        app.WaitForQuit();

        // The new install's new.txt must name the old install, which the next test uses to delete
        // it.
        Assert.Equal(app.Install, File.ReadAllText(Path.Combine(installed, "new.txt")));
        Assert.Contains("\"username\": \"Max\"", File.ReadAllText(Path.Combine(installed, "SchoolApp_Data", "Settings", "userdata.json")));
        Assert.Contains("TargetPath=" + installed + "/SchoolApp.exe", File.ReadAllText(Path.Combine(app.Desktop, "SchoolApp.lnk")));
        Assert.Contains("TargetPath=" + installed + "/SchoolApp.exe", File.ReadAllText(Path.Combine(app.root, "SchoolApp.lnk")));
    }

    [Fact]
    public void NewVersionDeletesTheOldOne()
    {
        using App app = new();
        string old = Path.Combine(app.root, "SchoolApp-0.9.0.0");
        Directory.CreateDirectory(Path.Combine(old, "SchoolApp_Data"));
        File.WriteAllText(Path.Combine(old, "SchoolApp.exe"), "");
        // This simulates the first start after an update: new.txt names a version folder that must
        // be removed along with new.txt.
        File.WriteAllText(Path.Combine(app.Install, "new.txt"), old);
        app.WriteSettings(existingUser);
        app.Start();
        App.WaitFor(() => !Directory.Exists(old) && !File.Exists(Path.Combine(app.Install, "new.txt")));
        app.ShowUntil(s => s.Contains("mainMenuScreen") && !s.Contains("autoUpdateScreen"));
    }

    [Fact]
    public void FailedUpdateEndsOnItsPopUp()
    {
        using App app = new();
        // The server names a newer version but offers no release files, so the update has to fail.
        app.StartServer("1.0.0.1");
        app.WriteSettings(existingUser);
        app.Start();
        app.ShowUntil("Update available");
        app.Send("click bt_actionOptional");
        app.ShowUntil("Updating failed");
        System.Threading.Thread.Sleep(1000);
        // After a second, the failure pop-up must still be showing rather than being replaced.
        app.ShowUntil("Updating failed");
    }
}
