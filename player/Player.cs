// The start: builds in code the scene that Unity would load, runs the stand-in's player loop until
// Application.Quit, and takes the user's input from standard input in place of clicks and pointer moves.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Each type is added as a component of one "Scripts" object, in this order, and their public
    /// fields are filled in the same order; "call" finds these components by type name.
    /// </summary>
    static readonly Type[] scriptTypes = { typeof(MainManager), typeof(AccountManager), typeof(LanguageManager), typeof(AppearanceManager), typeof(SettingsManager), typeof(ExceptionHandler), typeof(CreditsManager), typeof(Player) };

    // A screen's own objects are its children; all else sits on the canvas.
    static readonly string[] layout =
    {
        "mainMenuScreen txt_username txt_datetime bt_calculator bt_vertretungsplan bt_schoolcalendar exitButton",
        "settingsScreen toggles_language toggles_appearance toggles_permission toggle_autostart toggle_showyesterday toggle_showtoday toggle_compactMode toggle_fullVersion toggle_fullScreen toggle_autoCompletion toggle_insertVariables slider_maxDays slider_maxEvents slider_refreshTime slider_decimals slider_zoom",
        "schoolcalendarScreen calendar_NewEventScreen calendar_EventInformationScreen calendar_EventSubjectScreen calendar_EventTypeScreen",
        "errorScreen txt_infoTitle txt_infoMessage txt_exceptionMessage bt_actionProceed bt_actionOptional",
        "bt_actionProceed txt_buttonProceed",
        "bt_actionOptional txt_buttonOptional",
        "autoUpdateScreen txt_updateState",
        "creditsScreen ScrollScreen",
        "ScrollScreen CreditsScreen DatenschutzerklärungScreen",
        "CreditsScreen txt_Credits_Replacements",
        "DatenschutzerklärungScreen txt_credits",
    };
    /// <summary>
    /// Gives the element names for array fields: Make creates one child object per name, and the
    /// array length is the number of names. The enum names keep each index equal to its enum value.
    /// An array field whose name is missing here throws KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, string[]> arrays = new()
    {
        { "toggles_language", Enum.GetNames(typeof(AccountManager.Languages)) },
        { "toggles_appearance", Enum.GetNames(typeof(AccountManager.AppearanceMode)) },
        { "toggles_permission", Enum.GetNames(typeof(AccountManager.PermissionState)) },
        { "txt_Credits_Replacements", new[] { "txt_version", "txt_platform" } },
    };
    /// <summary>
    /// Applied after every object exists; each key must name an object that has a TextMeshProUGUI.
    /// </summary>
    static readonly Dictionary<string, string> texts = new()
    {
        { "txt_version", "SchoolApp {version}" },
        { "txt_platform", "{platform}" },
        { "txt_buttonProceed", "OK" },
    };
    // Fixed labels in both languages.
    static readonly string[][] labels =
    {
        new[] { "welcomeScreen", "Willkommen bei SchoolApp", "Welcome to SchoolApp" },
        new[] { "mainMenuScreen", "Hauptmenü", "Main menu" },
        new[] { "settingsScreen", "Einstellungen", "Settings" },
        new[] { "bt_calculator", "Rechner", "Calculator" },
    };
    static readonly string[] availableSoon = { "bt_calculator", "toggle_autoCompletion" };
    /// <summary>
    /// The Appearance_* component added next to each listed component, so that AppearanceManager
    /// finds it when the mode changes; other types get none.
    /// </summary>
    static readonly Dictionary<Type, Type> appearances = new()
    {
        { typeof(Button), typeof(Appearance_Button) },
        { typeof(Toggle), typeof(Appearance_Toggle) },
        { typeof(Slider), typeof(Appearance_Slider) },
        { typeof(Image), typeof(Appearance_Image) },
        { typeof(TextMeshProUGUI), typeof(Appearance_Text) },
    };

    /// <summary>
    /// Every object Make creates, by name; a later object with the same name replaces the entry.
    /// </summary>
    static readonly Dictionary<string, GameObject> objects = new();
    /// <summary>
    /// Written by the reader thread and drained on the loop's thread in Update, hence the
    /// concurrent queue.
    /// </summary>
    static readonly ConcurrentQueue<string> input = new();
    static Component[] scripts;
    static GameObject canvas;

    static void Main()
    {
        canvas = new("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        GameObject scriptsObject = new("Scripts");
        scripts = scriptTypes.Select(scriptsObject.AddComponent).ToArray();
        foreach (Component script in scripts)
        {
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Tries a component on Scripts first, so managers share one instance, then the
                // canvas, and only then makes a new object named after the field. For example, a
                // MainManager field gets the existing MainManager, and a Toggle field named
                // toggle_autostart gets a new object named toggle_autostart. The cast to object
                // lets ?? chain components with Make's arrays.
                field.SetValue(script, (object)scriptsObject.GetComponent(field.FieldType) ?? canvas.GetComponent(field.FieldType) ?? Make(field.Name, field.FieldType, canvas.transform));
            }
        }
        foreach (string[] names in layout.Select(line => line.Split(' ')))
        {
            // Runs only once all fields are filled, because every name must already be in objects.
            // Lines run in order, so deeper nesting comes after its parent's line: creditsScreen
            // gets ScrollScreen before ScrollScreen gets CreditsScreen.
            foreach (string child in names.Skip(1)) objects[child].transform.SetParent(objects[names[0]].transform);
        }
        foreach (string[] label in labels)
        {
            // Make adds the TextMeshProUGUI before Language is added, which meets Language's
            // RequireComponent; the child of welcomeScreen is named welcomeScreen_label.
            Language language = ((Component)Make(label[0] + "_label", typeof(TextMeshProUGUI), objects[label[0]].transform)).gameObject.AddComponent<Language>();
            language.txtDeutsch = label[1];
            language.txtEnglisch = label[2];
        }
        foreach (var text in texts) objects[text.Key].GetComponent<TextMeshProUGUI>().text = text.Value;
        foreach (string name in availableSoon) objects[name].tag = "AvailableSoon";
        int place = 0;
        // Lays the objects on a grid of 16 columns spaced 120 apart. The x argument is evaluated
        // before place++ in y, so both use the same number: place 17 gives (180, 180). Hover moves
        // the pointer to these positions.
        foreach (GameObject obj in objects.Values) obj.transform.position = new Vector3(120 * (place % 16) + 60, 120 * (place++ / 16) + 60, 0);

        // The pop-up's proceed button closes it, as the scene's own call does.
        objects["bt_actionProceed"].GetComponent<Button>().onClick.AddListener(() => objects["errorScreen"].SetActive(false));
        // The tooltip's prefab lives outside the scene.
        GameObject description = objects["descriptionScreen"];
        // Detached from the canvas, so "show" does not list it, though it stays in objects.
        description.transform.SetParent(null);
        description.asset = true;
        description.AddComponent<GameobjectDescriptionDestroyHandler>();
        Make("txt_description", typeof(TextMeshProUGUI), description.transform);

        // A background thread does not keep the process alive, and it ends when standard input
        // closes and ReadLine returns null.
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) input.Enqueue(line);
        }) { IsBackground = true }.Start();
        // Blocks until Application.Quit, then waits briefly for pending async work.
        PlayerLoop.Run();
    }

    // Makes the object that a field names, with the component of the field's type and its
    // Appearance_* component; an array gets an object for each element.
    static object Make(string name, Type type, Transform parent)
    {
        GameObject obj = new(name, typeof(RectTransform));
        objects[name] = obj;
        obj.transform.SetParent(parent);
        // A GameObject field gets the object itself and no component.
        if (type == typeof(GameObject)) return obj;
        if (type.IsArray)
        {
            // Element objects become children of the array's own object.
            Array elements = Array.CreateInstance(type.GetElementType(), arrays[name].Length);
            for (int i = 0; i < elements.Length; i++) elements.SetValue(Make(arrays[name][i], type.GetElementType(), obj.transform), i);
            return elements;
        }
        Component component = obj.AddComponent(type);
        if (appearances.TryGetValue(type, out Type appearance)) obj.AddComponent(appearance);
        // Every toggle gets a child named Checkmark, so objects["Checkmark"] holds only the last
        // one made.
        if (type == typeof(Toggle)) Make("Checkmark", typeof(Image), obj.transform);
        return component;
    }

    /// <summary>
    /// Splits into at most three words so that the argument may contain spaces: "call
    /// LanguageManager.SetLanguage english" gives ["call", "LanguageManager.SetLanguage",
    /// "english"].
    /// </summary>
    private void Update()
    {
        while (input.TryDequeue(out string line)) Run(line.Trim().Split(new[] { ' ' }, 3));
    }

    void Run(string[] words)
    {
        // A destroyed object compares equal to null, so it counts as not found.
        GameObject target = words.Length > 1 && objects.TryGetValue(words[1], out GameObject found) && found != null ? found : null;
        switch (words[0])
        {
            case "call":
                // "call Component.Method [argument]" or, as a persistent call can, "call object.SetActive true".
                string[] call = words.Length > 1 ? words[1].Split('.') : new[] { "" };
                // Script components are searched by type name before objects by name, so
                // "object.SetActive" reaches a GameObject.
                object receiver = (object)scripts.FirstOrDefault(s => s.GetType().Name == call[0]) ?? (objects.TryGetValue(call[0], out GameObject obj) ? obj : null);
                MethodInfo method = call.Length > 1 ? receiver?.GetType().GetMethod(call[1]) : null;
                if (method == null)
                {
                    Console.WriteLine("There is no " + (words.Length > 1 ? words[1] : "method") + " to call");
                    return;
                }
                try
                {
                    // Every parameter is converted from the same third word: "call
                    // SettingsManager.SetLanguage 1" passes the int 1. A method with no parameters
                    // needs no third word.
                    method.Invoke(receiver, method.GetParameters().Select(p => Convert.ChangeType(words[2], p.ParameterType)).ToArray());
                }
                catch (TargetInvocationException e)
                {
                    // An exception thrown inside the called method is logged as the loop logs its
                    // own exceptions; a failed lookup of the argument or a failed conversion goes
                    // to the next catch instead.
                    Debug.LogException(e.InnerException);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Cannot call " + words[1] + ": " + e.Message);
                }
                break;
            case "click":
                Button button = target?.GetComponent<Button>();
                // An inactive or disabled button is refused, as a pointer could not press it
                // either.
                if (button == null || !target.activeInHierarchy || !button.enabled) Console.WriteLine("There is no button " + (words.Length > 1 ? words[1] : "") + " to click");
                else button.onClick.Invoke();
                break;
            case "hover":
                // A bare "hover" is allowed: it moves the pointer off-screen to (-1, -1).
                if (words.Length > 1 && target == null)
                {
                    Console.WriteLine("There is no " + words[1] + " to hover");
                    return;
                }
                Input.mousePosition = target == null ? new Vector3(-1, -1, 0) : target.transform.position;
                // Only an active object that has an IPointerEnterHandler reacts to the hover.
                if (target != null && target.activeInHierarchy) target.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(new PointerEventData { position = Input.mousePosition });
                break;
            case "show":
                Console.WriteLine($"Screen {Screen.width}x{Screen.height} {(Screen.fullScreen ? "full screen" : "windowed")}, zoom {canvas.GetComponent<CanvasScaler>().scaleFactor}");
                Show(canvas.transform, "");
                Console.WriteLine();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Unknown input: " + string.Join(" ", words) + " (call, click, hover, show or quit)");
                break;
        }
    }

    // Prints the open objects with their texts, colours and values.
    static void Show(Transform parent, string indent)
    {
        foreach (Transform child in parent)
        {
            GameObject obj = child.gameObject;
            // An inactive object is skipped with its whole subtree, because the recursion never
            // enters it.
            if (!obj.activeSelf) continue;
            string line = indent + obj.name;
            // A text shows its quoted string before its colour; any other Graphic shows only its
            // colour.
            if (obj.TryGetComponent(out Graphic graphic)) line += (graphic is TextMeshProUGUI text ? " \"" + text.text + "\" " : " ") + graphic.color;
            if (obj.TryGetComponent(out Selectable selectable)) line += " " + selectable.colors.normalColor + (selectable.enabled ? "" : " disabled");
            if (obj.TryGetComponent(out Toggle toggle)) line += toggle.isOn ? " on" : " off";
            if (obj.TryGetComponent(out Slider slider)) line += " " + slider.value;
            Console.WriteLine(line);
            Show(child, indent + "  ");
        }
    }
}
