// The host's part, what Unity does with the app's scene file: builds the scene's objects, wires
// their fields and control events, and loads it. A user's line is one tap or entry; Screen() is
// what the screen shows. Tests build the scene with this same code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Constructing a Host builds the whole scene and ends with Player.Load, so every behaviour's Awake
/// has run by the time the constructor returns; Start, FixedUpdate and coroutines only happen when
/// the caller then runs Player.Frame. The name maps below are what Do and Screen use to reach the
/// scene's controls.
/// </summary>
public class Host {
    public iManager Manager;
    public ServerData Server;
    public SettingData Setting;
    public MenuData Menu;
    public bool Quit;
    /// <summary>
    /// Filled by NewButton under the name given there; Screen looks up "Back" and "Lock" directly,
    /// so those two entries must exist before Screen is called.
    /// </summary>
    Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    /// <summary>
    /// Keyed by the toggle's short name, without the "Tgl" prefix its object gets, so a user's line
    /// "Randomize" flips the object named TglRandomize.
    /// </summary>
    Dictionary<string, Toggle> toggles = new Dictionary<string, Toggle>();
    /// <summary>
    /// Each key must also be a key of buttons, because Do checks buttons[name] for visibility
    /// before running the drag handler.
    /// </summary>
    Dictionary<string, UnityAction> drags = new Dictionary<string, UnityAction>();

    /// <summary>The scene's settings: the website and its salt, the API addresses, the data folder and the language options.</summary>
    public Host(string website, string salt, string google, string youtube, string dataPath, string[] languages) {
        // Set first, so the data folder is in place before any script's Awake or Start can read
        // it.
        Application.persistentDataPath = dataPath;
        // Any call to Application.Quit raises quitting and sets Quit, which the caller's frame
        // loop polls to stop.
        Application.quitting += () => Quit = true;
        // A null parent makes a root object; only the camera, data and canvas roots are handed to
        // Player.Load at the end.
        GameObject camera = Make("Main Camera", null);
        camera.AddComponent<Camera>();

        GameObject data = Make("Data", null);
        Manager = data.AddComponent<iManager>();
        Server = data.AddComponent<ServerData>();
        Setting = data.AddComponent<SettingData>();
        Menu = data.AddComponent<MenuData>();
        // The four components share one object and are wired both ways: the manager holds each
        // part and each part holds the manager.
        Manager.Server = Server;
        Manager.Setting = Setting;
        Manager.Menu = Menu;
        Server.Manager = Setting.Manager = Menu.Manager = Manager;
        Server.Website = website;
        Server.Salt = salt;
        Manager.GoogleWebsite = google;
        Manager.YoutubeWebsite = youtube;

        Transform canvas = Make("Canvas", null).transform;
        Menu.PanelCategory = Make("PanelCategory", canvas);
        // The cast holds because every GameObject's transform is created as a RectTransform.
        Manager.ContentCategory = (RectTransform)Make("ContentCategory", Menu.PanelCategory.transform).transform;
        Menu.PanelVideos = Make("PanelVideos", canvas);
        Manager.ContentVideos = (RectTransform)Make("ContentVideos", Menu.PanelVideos.transform).transform;
        // One button object is assigned to both the manager's and the menu's field, so either
        // script sees the same button.
        Manager.BtnPrev = Menu.BtnPrev = NewButton("Prev", Menu.PanelVideos.transform, Manager.LoadVideosPrev).gameObject;
        Manager.BtnNext = Menu.BtnNext = NewButton("Next", Menu.PanelVideos.transform, Manager.LoadVideosNext).gameObject;

        Menu.PanelSetting = Make("PanelSetting", canvas);
        Transform form = Menu.PanelSetting.transform;
        // Every form control is a child of PanelSetting, so hiding that panel hides them all,
        // which Do and Screen detect through activeInHierarchy.
        Setting.FldBirth = Make("FldBirth", form).AddComponent<InputField>();
        // Given no options, so this dropdown starts with an empty caption.
        Setting.DropAge = Drop("DropAge", form, new string[0]);
        Setting.DropLanguage = Drop("DropLanguage", form, languages);
        Setting.DropLanguage2nd = Drop("DropLanguage2nd", form, languages);
        Setting.PanelInfo = Make("PanelInfo", form);
        // Switch sets the starting value before it adds the listener, so these initial values do
        // not run the change handlers.
        Setting.TglRandomize = Switch("Randomize", form, true, Setting.ChangeRandomize);
        Setting.TglCategorize = Switch("Categorize", form, false, Setting.ChangeCategorize);
        // A null handler means no listener is added for AutoPlay.
        Setting.TglAutoPlay = Switch("AutoPlay", form, false, null);
        Setting.TglRandom = Switch("Random", form, true, Setting.ChangeRandom);
        Setting.TglOrder = Switch("Order", form, false, Setting.ChangeOrder);
        NewButton("Sponsor", form, Manager.Sponsor);
        NewButton("Exit", form, Manager.Exit);

        // Back and Lock are direct children of the canvas, which is the frame of the positions
        // that Screen prints for them.
        Menu.BtnBack = NewButton("Back", canvas, Menu.Back).gameObject;
        Menu.BtnLock = NewButton("Lock", canvas, Menu.Lock).gameObject;
        // Stored under the same names as the buttons, as Do requires.
        drags["Back"] = Menu.DragBack;
        drags["Lock"] = Menu.DragLock;
        Menu.PanelCounter = Make("PanelCounter", canvas);
        Menu.TextCounter = Make("TextCounter", Menu.PanelCounter.transform).AddComponent<Text>();
        Server.PanelLoading = Make("PanelLoading", canvas);
        Manager.PanelNotice = Make("PanelNotice", canvas);
        Manager.ImgNotice = Manager.PanelNotice.AddComponent<Image>();
        Manager.TextNotice = Make("TextNotice", Manager.PanelNotice.transform).AddComponent<Text>();
        Manager.TextDebug = Make("TextDebug", canvas).AddComponent<Text>();

        // The prefabs are assets, not part of the scene.
        GameObject video = Make("Video", null);
        // The Video and Category roots are not passed to Player.Load, so they are absent from
        // Player.Objects and GameObject.Find, and their behaviours get no Awake until a copy is
        // made with Instantiate.
        VideoData item = video.AddComponent<VideoData>();
        item.RectTrans = (RectTransform)video.transform;
        // With this size, RectTrans.rect gives x -160, y -120, width 320, height 240.
        item.RectTrans.sizeDelta = new Vector2(320, 240);
        item.Data = new TableVideo();
        item.Thumbnail = Make("Thumbnail", video.transform).AddComponent<Image>();
        item.TextTitle = Make("Title", video.transform).AddComponent<Text>();
        item.TextDuration = Make("Duration", video.transform).AddComponent<Text>();
        item.TextLikes = Make("Likes", video.transform).AddComponent<Text>();
        item.TextLoadingImg = Make("LoadingImg", video.transform);
        item.BtnSelect = video.AddComponent<Button>();
        item.BtnSelect.onClick.AddListener(item.Select);
        item.BtnPlay = Make("Play", video.transform);
        item.BtnPlay.AddComponent<Button>().onClick.AddListener(item.Play);
        Manager.PrefabVideo = video;

        GameObject category = Make("Category", null);
        CategoryData cat = category.AddComponent<CategoryData>();
        cat.TextCategory = Make("Text", category.transform).AddComponent<Text>();
        category.AddComponent<Button>().onClick.AddListener(cat.Select);
        Manager.PrefabCategory = category;

        // Hiding happens after all wiring and before loading, so only the category panel, Back,
        // Lock, the loading panel and the debug text start visible.
        foreach (GameObject hidden in new[] { Menu.PanelVideos, Menu.BtnPrev, Menu.BtnNext, Menu.PanelSetting, Menu.PanelCounter, Manager.PanelNotice }) hidden.SetActive(false);
        // Load clears Player's object, coroutine and not-started lists, so building a second Host
        // replaces the first one's scene; Awake runs root by root in the order camera, data,
        // canvas.
        Player.Load(camera, data, canvas.gameObject);
    }

    static GameObject Make(string name, Transform parent) {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        return obj;
    }

    Button NewButton(string name, Transform parent, UnityAction call) {
        // The chained assignment stores the button under its name and keeps it for the return; a
        // repeated name would overwrite the earlier entry.
        Button button = buttons[name] = Make(name, parent).AddComponent<Button>();
        button.onClick.AddListener(call);
        return button;
    }

    Toggle Switch(string name, Transform parent, bool on, UnityAction change) {
        Toggle toggle = toggles[name] = Make("Tgl" + name, parent).AddComponent<Toggle>();
        toggle.isOn = on;
        // The lambda drops the toggle's bool argument, so the handler runs on every change,
        // including flips made by Do.
        if (change != null) toggle.onValueChanged.AddListener(value => change());
        return toggle;
    }

    static Dropdown Drop(string name, Transform parent, string[] options) {
        Dropdown drop = Make(name, parent).AddComponent<Dropdown>();
        drop.captionText = Make("Label", drop.transform).AddComponent<Text>();
        drop.itemText = Make("Item Label", drop.transform).AddComponent<Text>();
        drop.options = options.Select(o => new Dropdown.OptionData(o)).ToList();
        // The scene's caption shows the first option, which is picked.
        if (options.Length > 0) drop.captionText.text = options[0];
        return drop;
    }

    /// <summary>No work under way, but the start-up waiting in Settings for the first setup.</summary>
    public bool Idle {
        // True when no coroutine is left, or during the first setup when exactly one coroutine
        // runs on the Settings page. Example: Running 1, FirstSetup true and Page "Settings" gives
        // true; the same on any other page gives false.
        get { return Player.Running == 0 || (Manager.FirstSetup && Player.Running == 1 && Menu.Page == "Settings"); }
    }

    static void Press(Button button) {
        // A null, hidden or non-interactable button is ignored, as a tap on it could not land, so
        // Do then does nothing.
        if (button != null && button.gameObject.activeInHierarchy && button.interactable) button.onClick.Invoke();
    }

    /// <summary>
    /// Only items visible in the hierarchy count, and Do and Screen both number them through these
    /// two properties, so "2" presses the item that Screen lists as 2.
    /// </summary>
    IEnumerable<CategoryData> Categories { get { return Manager.CategoryList.Where(c => c.gameObject.activeInHierarchy); } }
    IEnumerable<VideoData> Videos { get { return Manager.Videos.Where(v => v.gameObject.activeInHierarchy); } }

    /// <summary>
    /// One line of the user's: a button or toggle by name, a category or video item by its number,
    /// "Play", "birth YEAR", "language NAME", or "drag Back|Lock X Y".
    /// </summary>
    public void Do(string line) {
        // Splitting into at most two parts keeps spaces in the rest. Example: "language New
        // Zealand" gives words[0] "language" and rest "New Zealand"; an empty line gives "" and
        // matches no branch.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        int number;
        // Button and toggle names are checked before numbers and keywords, so a control's name
        // takes precedence.
        if (buttons.ContainsKey(words[0])) Press(buttons[words[0]]);
        else if (toggles.ContainsKey(words[0])) {
            Toggle toggle = toggles[words[0]];
            // A flip stands for a tap and is skipped when the toggle is hidden or locked.
            if (toggle.gameObject.activeInHierarchy && toggle.interactable) toggle.isOn = !toggle.isOn;
        }
        else if (int.TryParse(words[0], out number) && number > 0) {
            // While the videos panel is visible, numbers pick videos rather than categories.
            if (Menu.PanelVideos.activeInHierarchy) Press(Videos.ElementAtOrDefault(number - 1)?.BtnSelect);
            else Press(Categories.ElementAtOrDefault(number - 1)?.GetComponent<Button>());
        }
        else if (words[0] == "Play") Press(Videos.Select(v => v.BtnPlay.GetComponent<Button>()).FirstOrDefault(b => b.gameObject.activeInHierarchy));
        else if (words[0] == "birth" && Setting.FldBirth.gameObject.activeInHierarchy) Setting.FldBirth.text = rest;
        else if (words[0] == "language" && Setting.DropLanguage.gameObject.activeInHierarchy) {
            // The name must equal an option's text exactly; an unknown name leaves the choice as
            // it was.
            int index = Setting.DropLanguage.options.FindIndex(o => o.text == rest);
            if (index >= 0) Setting.DropLanguage.value = index;
        }
        else if (words[0] == "drag") {
            // Example: "drag Lock 100 200" gives rest "Lock 100 200" and point ["Lock", "100",
            // "200"].
            string[] point = rest.Split(' ');
            if (point.Length == 3 && drags.ContainsKey(point[0]) && buttons[point[0]].gameObject.activeInHierarchy) {
                // One drag is replayed as begin, a single move to the given pointer position, then
                // end, in that order.
                Menu.BeginDrag();
                Input.mousePosition = new Vector3(float.Parse(point[1]), float.Parse(point[2]), 0);
                drags[point[0]]();
                Menu.EndDrag();
            }
        }
    }

    /// <summary>What the screen shows.</summary>
    public string Screen() {
        StringBuilder s = new StringBuilder();
        // The header names the menu's current page and adds a loading mark while the loading
        // panel's own flag is on.
        s.AppendLine("==== " + Menu.Page + " page" + (Server.PanelLoading.activeSelf ? "   [Loading...]" : string.Empty));
        foreach (string name in new[] { "Back", "Lock" }) {
            Transform t = buttons[name].transform;
            // Printed positions are world positions, the sum of the object's and its parents'
            // local positions.
            if (t.gameObject.activeInHierarchy) s.AppendLine("[" + name + "] at (" + t.position.x + ", " + t.position.y + ")");
        }
        if (Menu.PanelCounter.activeSelf) s.AppendLine("Lock taps: " + Menu.TextCounter.text);
        if (Menu.PanelCategory.activeInHierarchy) {
            int n = 0;
            // The pre-increment numbers items from 1, matching the numbers that Do accepts.
            foreach (CategoryData cat in Categories) s.AppendLine("  " + ++n + ". " + cat.TextCategory.text);
        }
        if (Menu.PanelVideos.activeInHierarchy) {
            int n = 0;
            foreach (VideoData v in Videos)
                s.AppendLine("  " + ++n + ". " + v.TextTitle.text + " | " + v.TextDuration.text + " | " + v.TextLikes.text.Replace("\n", " ")
                    + " | thumbnail " + (v.TextLoadingImg.activeSelf ? "loading" : v.Thumbnail.sprite != v.DefaultSprite ? "loaded" : "missing")
                    + (v.BtnPlay.activeSelf ? "   [Play]" : string.Empty));
            // Printed whenever the videos panel is shown, as an empty line when neither Prev nor
            // Next is visible.
            s.AppendLine((Menu.BtnPrev.activeSelf ? "[Prev] " : string.Empty) + (Menu.BtnNext.activeSelf ? "[Next]" : string.Empty));
        }
        if (Menu.PanelSetting.activeInHierarchy) {
            s.AppendLine("  birth " + Setting.FldBirth.text + "   language " + Setting.DropLanguage.captionText.text
                + " (" + string.Join(", ", Setting.DropLanguage.options.Select(o => o.text)) + ")");
            // Example entry: "Randomize [x]", with " (locked)" appended when the toggle is not
            // interactable.
            s.AppendLine("  " + string.Join("  ", toggles.Select(t => t.Key + (t.Value.isOn ? " [x]" : " [ ]") + (t.Value.interactable ? string.Empty : " (locked)"))));
            s.AppendLine("  [Sponsor] [Exit]");
        }
        if (Manager.PanelNotice.activeSelf) s.AppendLine("Notice: " + Manager.TextNotice.text);
        // Indents every line after the first under the "Debug:" label.
        if (Manager.TextDebug.text.Length > 0) s.AppendLine("Debug:" + Manager.TextDebug.text.Replace("\n", "\n  "));
        // LastMovie stays null until the first movie is played, so this line appears only after a
        // play.
        if (Handheld.LastMovie != null) s.AppendLine("Player: " + Handheld.MovieCount + " played, last " + Handheld.LastMovie);
        return s.ToString();
    }
}
