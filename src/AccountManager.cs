/*
 * Keeps the app's settings in one static Settings object made of four sections. Each section is
 * loaded from and saved to its own JSON file under Application.dataPath/Settings, with the file
 * named after the section field. Get starts from the defaults and replaces only the sections whose
 * file exists. Save writes the chosen section, or every section, from the static settings. Exist
 * looks only at the userdata file. SetUpWelcomeScreen reads settings, so settings must be assigned
 * before it is called.
 */
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

public class AccountManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until it is assigned; SetUpWelcomeScreen and Save both read it.
    /// </summary>
    public static Settings settings;

    public enum Languages
    {
        deutsch, english
    }
    public enum AppearanceMode
    {
        lightmode, darkmode, obenmode, discordmode
    }
    /// <summary>
    /// The server sends the permission as a number, so the order of the values is its numbering.
    /// </summary>
    public enum PermissionState
    {
        basic, verified
    }

    public void SetUpWelcomeScreen()
    {
        // A new user sees the welcome screen in the default language and appearance of Settings.
        LanguageManager.SetLanguage(settings.userdata.language);
        AppearanceManager.SetAppearanceMode(settings.userdata.appearance);
    }

    public static string FpSettings()
    {
        return Path.Combine(Application.dataPath, "Settings");
    }

    /// <summary>
    /// Each section is saved as its own JSON file in FpSettings(), named after the section.
    /// </summary>
    public class Settings
    {
        public Userdata userdata = new();
        public SchoolCalendar schoolCalendar = new();
        public Vertretungsplan vertretungsplan = new();
        public Calculator calculator = new();

        public enum Type
        {
            /// <summary>
            /// Save matches these names against the section field names, so each name must stay
            /// equal to its field; all matches every section.
            /// </summary>
            userdata, schoolCalendar, vertretungsplan, calculator, all
        }

        public static Settings Get()
        {
            Settings loaded = new();
            foreach (FieldInfo section in typeof(Settings).GetFields())
            {
                string path = Path.Combine(FpSettings(), section.Name + ".json");
                // A missing file keeps that section's defaults; a file without some keys keeps the
                // field initializers for those keys, because the section object is built new
                // before it is filled.
                if (File.Exists(path)) section.SetValue(loaded, JsonConvert.DeserializeObject(File.ReadAllText(path), section.FieldType));
            }
            return loaded;
        }
        public static bool Exist()
        {
            return File.Exists(Path.Combine(FpSettings(), Type.userdata + ".json"));
        }
        public static void Save(Type type, bool upload)
        {
            Directory.CreateDirectory(FpSettings());
            foreach (FieldInfo section in typeof(Settings).GetFields())
            {
                if (type == Type.all || section.Name == type.ToString())
                    File.WriteAllText(Path.Combine(FpSettings(), section.Name + ".json"), JsonConvert.SerializeObject(section.GetValue(settings), Formatting.Indented));
            }
        }

        public class Userdata
        {
            public string username = "";
            public Languages language = Languages.deutsch;
            public AppearanceMode appearance = AppearanceMode.lightmode;
            public PermissionState permissionState = PermissionState.basic;
            public bool fullScreen = false;
            public bool autoStart = false;
            public float zoom = 1;
        }
        public class SchoolCalendar
        {
            public bool showToday = true;
            public bool showYesterday = false;
            public bool compactMode = false;
            public int maxDays = 14;
            public int maxEvents = 10;
            public int calendarRefreshTimeSpan = 5;
        }
        public class Vertretungsplan
        {
            public bool fullVersion = false;
        }
        public class Calculator
        {
            public bool autoCompletion = true;
            public bool insertVariables = true;
            public int decimals = 2;
        }
    }
}
