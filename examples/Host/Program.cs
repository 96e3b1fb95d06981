/*
 * Each input line goes through Run, which turns the command into the call that a click, key or
 * pick would make on the screen. Then Play plays frames until no coroutine is left waiting and
 * prints what the screen shows. The three static fields are shared between these steps: scene is
 * the screen being driven, piece is the one made by the last piece command, and loading is the
 * loading-panel line last reported. Watch uses loading so that it prints only changes. A command
 * that fails to parse prints the command list and plays no frame.
 */
using System;
using System.Globalization;
using com.ralranor.android;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the custom-picture screen: reads the player's clicks and keys from
/// standard input, one command a line, plays the frames and prints what the player would see.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed whenever a command is unknown or its arguments fail to parse.
    /// </summary>
    private const string Commands = "commands: open | pick [FILE] | gallery N | level N | rotate | start | load N | back | menu"
        + " | settings | languages | language N | music on|off | effects on|off | numbers on|off | save | cancel"
        + " | piece DIRECTION LEFT RIGHT TOP BOTTOM ROW COLUMN | press X Y | move X Y | release";

    private static CustomSelectionScene scene;
    private static DragTransform piece;
    /// <summary>
    /// Kept in the same "loading: ..." form that Loading returns, so Watch can compare the two
    /// strings directly.
    /// </summary>
    private static string loading;

    public static void Main()
    {
        // Starting from "open" builds and prints the screen before the first line is read; the
        // loop ends when standard input closes.
        string line = "open";
        do
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Once the screen has loaded another scene, scene.Canvas is null, so only open, which
            // builds a fresh screen, is accepted. An empty line falls through every branch and
            // plays nothing.
            if (words.Length > 0 && scene != null && scene.Canvas == null && words[0] != "open")
            {
                Console.WriteLine("scene " + Engine.LoadedScene + " is loaded: open comes back to the custom-picture screen");
            }
            else if (words.Length > 0 && !Run(words))
            {
                Console.WriteLine(Commands);
            }
            else if (words.Length > 0)
            {
                Play(words[0] == "open");
            }
        }
        while ((line = Console.ReadLine()) != null);
    }

    /// <summary>
    /// Gives the click or key of a command; false for an unknown command.
    /// </summary>
    private static bool Run(string[] words)
    {
        string panel = "SettingsPanel/Panel/Content/";
        // Looked up before the switch so both language commands share it; scene is null only
        // before the first open, which Main always runs first.
        LanguageComboBox languages = scene?.Find<LanguageComboBox>(panel + "combo_box_language/ComboBox");
        try
        {
            switch (words[0])
            {
                case "open":
                    // The previous screen's objects and any piece are destroyed, while objects
                    // marked by DontDestroyOnLoad stay.
                    Engine.Unload(false);
                    scene = new CustomSelectionScene();
                    // Start hides the panels before the player sees a frame.
                    loading = "loading: hidden";
                    return true;
                case "pick":
                    // The rest of the line is joined back, so a path may hold spaces. With no
                    // FILE, joining zero words gives an empty string, which the activity answers
                    // as the player backing out.
                    CustomActivity.ChosenFile = string.Join(" ", words, 1, words.Length - 1);
                    scene.Screen.SelectImage();
                    return true;
                case "gallery":
                    scene.Screen.SelectedChange(int.Parse(words[1]));
                    return true;
                case "level":
                    scene.Find<LevelComboBox>("SELECTED/LevelComboBox/ComboBoxLevel").OnSelect(int.Parse(words[1]));
                    return true;
                case "rotate":
                    // A hidden or disabled button takes no click.
                    if (scene.Shown("SELECTED/btn_rotate"))
                    {
                        scene.Screen.RotateImage();
                    }
                    return true;
                case "start":
                    if (scene.Find<Button>("SELECTED/btn_start").interactable)
                    {
                        scene.Screen.StartCustomGame();
                    }
                    return true;
                case "load":
                    scene.Screen.LoadScene(int.Parse(words[1]));
                    return true;
                case "back":
                    // The key counts as released only during the next frame's Update, because
                    // PlayFrame clears it afterwards; Main plays that frame straight after this.
                    Input.ReleaseKey(KeyCode.Escape);
                    return true;
                case "menu":
                    Input.ReleaseKey(KeyCode.Menu);
                    return true;
                case "settings":
                    scene.Find<SettingsPanelBehaviour>("SettingsPanel").Show();
                    return true;
                case "languages":
                    languages.ShowPanel();
                    return true;
                case "language":
                    languages.OnSelect(int.Parse(words[1]));
                    return true;
                case "music":
                case "effects":
                case "numbers":
                    string toggle = words[0] == "music" ? "tgl_music" : words[0] == "effects" ? "tgl_sound_effects" : "tgl_numbers";
                    scene.Find<Toggle>(panel + toggle).isOn = words[1] == "on";
                    return words[1] == "on" || words[1] == "off";
                case "save":
                    scene.Find<SettingsPanelBehaviour>("SettingsPanel").SaveSettings();
                    return true;
                case "cancel":
                    scene.Find<SettingsPanelBehaviour>("SettingsPanel").Hide();
                    return true;
                case "piece":
                    // Awake runs inside AddComponent, since the new object is active at the root.
                    // A later piece command replaces this reference, but the old object stays in
                    // the scene.
                    piece = new GameObject("Piece").AddComponent<DragTransform>();
                    piece.SetDragDirection(Enum.Parse<DragDirection>(words[1], true));
                    // The limits are LEFT RIGHT TOP BOTTOM in that order.
                    piece.SetLimits(Number(words[2]), Number(words[3]), Number(words[4]), Number(words[5]));
                    piece.SetPosition(int.Parse(words[6]), int.Parse(words[7]));
                    piece.OnPieceDrop += (row, column) => Console.WriteLine("drop: row {0}, column {1}", row, column);
                    return true;
                case "press":
                case "move":
                    // move only shifts the pointer; press also starts the drag at that point.
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    if (words[0] == "press")
                    {
                        piece.OnMouseDown(new BaseEventData());
                    }
                    return true;
                case "release":
                    piece.OnMouseUp(new BaseEventData());
                    return true;
                default:
                    return false;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return false;
        }
    }

    /// <summary>
    /// Plays a frame, then frames until no coroutine waits, telling each change of the loading
    /// panel on the way, then prints the screen. A scene just built is first seen after Start.
    /// </summary>
    private static void Play(bool opened)
    {
        // After any command but open, a change the command itself made to the loading panel is
        // reported at 0.00 s, before any frame.
        if (!opened)
        {
            Watch(0);
        }
        // Frames are counted from 1, so with Step 0.02 a change seen in the 50th frame prints as
        // after 1.00 s.
        int frames = 1;
        bool waiting;
        do
        {
            // At least one frame is always played, so Start and Update run even when no coroutine
            // exists.
            waiting = Engine.PlayFrame();
            Watch(frames++);
        }
        while (waiting);

        // A scene load destroyed the screen's objects at the end of the last frame, so there is
        // nothing left to read.
        if (scene.Canvas == null)
        {
            Console.WriteLine("scene {0} loaded", Engine.LoadedScene);
            return;
        }
        string settings = "SettingsPanel/Panel/";
        string box = settings + "Content/combo_box_language/ComboBox/";
        Sprite preview = scene.Find<Image>("SELECTED/img_selected").sprite;
        // IndexOf gives -1 for a sprite not in the gallery, so 0 here means a picture from
        // elsewhere, and 1 and up name the gallery slot.
        int gallery = Array.IndexOf(scene.Gallery, preview) + 1;
        Console.WriteLine("{0} | {1} | {2} | level: {3}", Text("CommonHeader/Title"), Text("SELECTED/btn_start/Text"),
            Text("SELECTED/btn_select/Text"), Text("SELECTED/LevelComboBox/ComboBoxLevel/InputField/Text"));
        // Storing the printed line makes it the baseline for the next command's Watch calls.
        Console.WriteLine(loading = Loading());
        Console.WriteLine("start enabled: {0} | rotate shown: {1} | preview: {2}", scene.Find<Button>("SELECTED/btn_start").interactable,
            scene.Shown("SELECTED/btn_rotate"),
            preview == scene.NoImage ? "placeholder" : gallery > 0 ? "gallery " + gallery : preview.texture.width + "x" + preview.texture.height);
        if (scene.Shown("SettingsPanel"))
        {
            Console.WriteLine("settings: {0} | music {1}, sound effects {2}, numbers {3} | {4} {5} ({6}), list {7}", Text(settings + "Header/Text"),
                On("tgl_music"), On("tgl_sound_effects"), On("tgl_numbers"), Text(settings + "Content/txt_language_text"), Text(box + "InputField/Text"),
                scene.Find<Image>(box + "InputField/Image").sprite.name, scene.Shown(box + "ItemsPanel") ? "open" : "closed");
        }
        else
        {
            Console.WriteLine("settings: hidden");
        }
        Console.WriteLine("music playing: {0} | banner shown: {1}", GameObject.Find("MusicAudio").GetComponent<AudioSource>().isPlaying,
            AdmobManager.Instance.BannerView.Shown);
        if (piece != null)
        {
            Console.WriteLine("piece at ({0}, {1})", piece.transform.localPosition.x, piece.transform.localPosition.y);
        }
    }

    private static void Watch(int frames)
    {
        // With the canvas gone the panels cannot be looked up, so the last state is kept and no
        // change is reported.
        string now = scene.Canvas == null ? loading : Loading();
        if (now != loading)
        {
            // Watch(0) prints 0.00 s, and frame n prints n times Step.
            Console.WriteLine("  after {0:0.00} s, {1}", frames * Engine.Step, now);
        }
        loading = now;
    }

    private static string Loading()
    {
        // Gives "loading: hidden" while the panel is inactive, otherwise its current text.
        return scene.Shown("LoadingPanel") ? "loading: " + Text("LoadingPanel/Panel/Content/txt_loading_text") : "loading: hidden";
    }

    private static string Text(string path)
    {
        return scene.Find<Text>(path).text;
    }

    private static string On(string toggle)
    {
        return scene.Find<Toggle>("SettingsPanel/Panel/Content/" + toggle).isOn ? "on" : "off";
    }

    private static float Number(string word)
    {
        // The invariant culture makes "1.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
