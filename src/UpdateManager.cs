/*
 * Compares a remote version string with Application.version. On request, it downloads a zip of the
 * new build and installs it beside the current install folder. It then moves the settings across,
 * rewrites the desktop and startup shortcuts through the Windows Script Host COM library, starts
 * the new executable and quits. UpdateAvailable hands DownloadUpdates the target version, which
 * names the zip, the temp folder and the install folder. Version parses four dot-separated
 * integers and compares them part by part.
 */
using IWshRuntimeLibrary;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using File = System.IO.File;
using Object = UnityEngine.Object;

class UpdateManager
{
    /// <summary>
    /// Returns the running version compared against the remote one, together with the remote
    /// Version. The URL comes from SCHOOLAPP_VERSION_URL when that variable is set, otherwise from
    /// a built-in default. A failed request yields Difference.none with the current version.
    /// </summary>
    public static async Task<(Version.Difference, Version)> UpdateAvailable()
    {
        HttpRequest req = await new HttpRequest(Environment.GetEnvironmentVariable("SCHOOLAPP_VERSION_URL") ?? "https://raw.githubusercontent.com/QuaroLia/SchoolApp/Data/version.txt", false, true).GetStringAsync();

        if (!req.status.requestSuccess)
            return (Version.Difference.none, new Version(Application.version));

        // The response body must hold four dot-separated integers. Anything else makes the Version
        // constructor throw to the caller.
        Version latest = new(req.content.ToString());

        Version current = new(Application.version);

        // Compare is called on current, so older means the running build is behind the remote one.
        return (current.Compare(latest), latest);
    }

    /// <summary>
    /// Runs the install steps strictly in sequence, because each step uses paths or files the
    /// previous one produced. It requires a MainManager in the scene for autoUpdateScreen and
    /// txt_updateState.
    /// </summary>
    public static async Task DownloadUpdates()
    {
        MainManager manager = Object.FindObjectOfType<MainManager>();

        manager.autoUpdateScreen.SetActive(true);

        // The screen is hidden again before returning, so the UI is not left stuck on the update
        // view when there is no connection or the app runs in the editor.
        if(!ExceptionHandler.InternetAvailability(null) || Application.isEditor)
        {
            manager.autoUpdateScreen.SetActive(false);
            return;
        }

        var diff = await UpdateAvailable();

        string diffVersion = diff.Item2.ToString();

        try 
        {
            manager.txt_updateState.text = LanguageManager.SetText("Installiere Updates", "Installing Updates");

            var randomNumber = new System.Random().Next(1000, 10000);
            string currentApplicationPath = Path.GetDirectoryName(Application.dataPath);

            string zipPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), $"SchoolAppBuild-{diffVersion}-zip{randomNumber}.zip");
            string extractPath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(Application.dataPath)).FullName, "SchoolApp-" + diffVersion);
            string copyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), $"SchoolAppBuild-{diffVersion}-folder{randomNumber}");

            using (WebClient client = new())
            {
                // The archive URL comes from SCHOOLAPP_UPDATE_URL when that variable is set.
                await client.DownloadFileTaskAsync(Environment.GetEnvironmentVariable("SCHOOLAPP_UPDATE_URL") ?? QuaroLia.githubUrl + "SchoolApp/archive/refs/heads/Data.zip", zipPath);
            }

            ZipFile.ExtractToDirectory(zipPath, copyPath);
            File.Delete(zipPath);

            // The archive is expected to hold a SchoolApp-Data folder, which is moved out as the
            // new install. Directory.Move throws if extractPath already exists. The non-recursive
            // Directory.Delete only succeeds if copyPath is left empty.
            Directory.Move(Path.Combine(copyPath, "SchoolApp-Data"), extractPath);
            Directory.Delete(copyPath);

            manager.txt_updateState.text = LanguageManager.SetText("Kopiere Daten", "Copying files");

            // new.txt in the new install records the old install folder's path. File.Create's
            // handle is closed first so WriteAllText can open the file.
            File.Create(Path.Combine(extractPath, "new.txt")).Close();
            File.WriteAllText(Path.Combine(extractPath, "new.txt"), currentApplicationPath);

            // Settings are moved, not copied, so after this step they live only in the new
            // install's SchoolApp_Data.
            if (Directory.Exists(AccountManager.FpSettings()))
                Directory.Move(AccountManager.FpSettings(), Path.Combine(extractPath, "SchoolApp_Data", "Settings"));

            string shortcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "SchoolApp.lnk");

            if (File.Exists(shortcutPath))
                File.Delete(shortcutPath);

            var wsh = new WshShell();

            IWshShortcut shortcut = (IWshShortcut)wsh.CreateShortcut(shortcutPath);

            shortcut.TargetPath = Path.Combine(extractPath, "SchoolApp.exe");
            shortcut.Description = "Quick link to SchoolApp to safe you some clicks";
            shortcut.IconLocation = Path.Combine(extractPath, "SchoolApp_Data", "ApplicationLogo.png");
            shortcut.WorkingDirectory = extractPath;
            shortcut.Save();

            // The startup-folder shortcut is always removed and is only recreated when autoStart
            // is on, so a disabled autoStart takes effect with the update.
            string autostartShortcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), "SchoolApp.lnk");

            if (File.Exists(autostartShortcutPath))
                File.Delete(autostartShortcutPath);

            if (AccountManager.settings.userdata.autoStart)
            {
                IWshShortcut autostartShortcut = (IWshShortcut)wsh.CreateShortcut(autostartShortcutPath);

                autostartShortcut.TargetPath = Path.Combine(extractPath, "SchoolApp.exe");
                autostartShortcut.Description = "Automatically launches SchoolApp when you start your computer to save you some clicks";
                autostartShortcut.IconLocation = Path.Combine(extractPath, "SchoolApp_Data", "ApplicationLogo.png");
                autostartShortcut.WorkingDirectory = extractPath;
                autostartShortcut.Save();
            }

            manager.txt_updateState.text = LanguageManager.SetText("Starte neue Version", "Starting new version");

            // The working directory is set to the new install folder. The current app quits right
            // after starting the new one.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Path.Combine(extractPath, "SchoolApp.exe")) { WorkingDirectory = extractPath });

            Application.Quit();
        }
        catch (Exception e)
        {
            // A failure in any step after the check is logged and then shown on the error screen.
            // Files already moved by earlier steps stay where they ended up.
            ExceptionHandler.ThrowLogError(new ExceptionData() { exceptionMessage = e.Message, exceptionStackTrace = e.StackTrace });
            ExceptionHandler.ShowErrorScreen(new ExceptionData()
                                {
                                    infoTitle = LanguageManager.SetText("Update fehlgeschlagen", "Updating failed"),
                                    infoMessage = LanguageManager.SetText("Überprüfe deine Internetverbindung oder kontaktiere Developer./nDu kannst die neue Version auch manuell über unsere Website installieren.", "Check your connection to the internet or contact developers./n You ccan also download the new version from our Website."),
                                    exceptionStackTrace = e.StackTrace,
                                    exceptionMessage = e.Message
                                }, true);

            File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "test.txt"), e.StackTrace);
        }
    }

    public struct Version
    {
        private int major, minor, build, revision;

        /// <summary>
        /// Whitespace, such as a trailing newline from a text download, is trimmed first. At least
        /// four integer parts are needed or indexing or int.Parse throws, and any parts beyond four
        /// are ignored.
        /// </summary>
        public Version(string version)
        {
            string[] compareVersion = version.Trim().Split('.');

            major = int.Parse(compareVersion[0]);
            minor = int.Parse(compareVersion[1]);
            build = int.Parse(compareVersion[2]);
            revision = int.Parse(compareVersion[3]);
        }

        public override string ToString()
        {
            return $"{major}.{minor}.{build}.{revision}";
        }

        /// <summary>
        /// Compare never returns none. UpdateAvailable uses none to signal a failed request.
        /// </summary>
        public enum Difference
        {
            none, equal, older, later
        }

        public Difference Compare(Version latest)
        {
            //Version is older than latest
            if (major < latest.major)
                return Difference.older;

            if (major > latest.major)
                return Difference.later;

            if (minor < latest.minor)
                return Difference.older;

            if (minor > latest.minor)
                return Difference.later;

            if (build < latest.build)
                return Difference.older;

            if (build > latest.build)
                return Difference.later;

            if (revision < latest.revision)
                return Difference.older;

            if (revision > latest.revision)
                return Difference.later;

            else
                return Difference.equal;
        }
    }
}
