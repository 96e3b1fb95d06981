using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the custom-picture scene as Unity would load it: the managers first, then the objects,
/// then the behaviours, CustomSelectionBehaviour on Canvas last.
/// </summary>
public class CustomSelectionScene
{
    public readonly GameObject Canvas;
    public readonly CustomSelectionBehaviour Screen;
    public readonly Sprite NoImage = Blank(128);
    public readonly Sprite[] Gallery = { Blank(256), Blank(384), Blank(512) };

    public CustomSelectionScene()
    {
        // The manager singletons stand at the scene root, outside Canvas, and exist before any
        // Canvas behaviour is added.
        new GameObject("I18NManager").AddComponent<I18NManager>();
        new GameObject("SettingsManager").AddComponent<SettingsManager>();
        new GameObject("AdmobManager").AddComponent<AdmobManager>();
        new GameObject("MusicAudio").AddComponent<AudioSource>();
        this.Canvas = new GameObject("Canvas");

        foreach (string text in new[] { "CommonHeader/Title", "SELECTED/btn_start/Text", "SELECTED/btn_select/Text",
            "LoadingPanel/Panel/Header/Text", "LoadingPanel/Panel/Content/txt_loading_text", "SettingsPanel/Panel/Header/Text",
            "SettingsPanel/Panel/Content/txt_language_text", "SettingsPanel/Panel/Content/txt_music_text",
            "SettingsPanel/Panel/Content/txt_sound_effects_text", "SettingsPanel/Panel/Content/txt_numbers_text",
            "SettingsPanel/Panel/Footer/btn_save/Text", "SettingsPanel/Panel/Footer/btn_cancel/Text" })
        {
            this.Make(text).AddComponent<Text>();
        }
        this.Make("SELECTED/img_selected").AddComponent<Image>().sprite = this.NoImage;
        // This object already exists as the parent made for its Text above, so Make returns it and
        // the Button joins it.
        this.Make("SELECTED/btn_start").AddComponent<Button>();
        this.Make("SELECTED/btn_rotate");
        for (int i = 1; i <= 3; i++)
        {
            // Level i gets Gallery[i - 1]: level_1_1 holds the 256-pixel sprite and level_1_3 the
            // 512-pixel one.
            this.Make("PAGE1/level_1_" + i + "/img_level").AddComponent<Image>().sprite = this.Gallery[i - 1];
        }
        List<GameObject> toggles = new List<GameObject>();
        foreach (string toggle in new[] { "tgl_music", "tgl_sound_effects", "tgl_numbers" })
        {
            toggles.Add(this.Make("SettingsPanel/Panel/Content/" + toggle).AddComponent<Toggle>().gameObject);
        }
        this.MakeComboBox("SELECTED/LevelComboBox/ComboBoxLevel");
        this.MakeComboBox("SettingsPanel/Panel/Content/combo_box_language/ComboBox");
        this.Make("SettingsPanel/Panel/Content/combo_box_language/ComboBox/InputField/Image").AddComponent<Image>();

        // This comes after MakeComboBox, so ItemsPanel and InputField/Text are found when Awake
        // runs.
        this.Make("SELECTED/LevelComboBox/ComboBoxLevel").AddComponent<LevelComboBox>();
        // HideObjects is set only after AddComponent returns, so the behaviour's Awake has not
        // seen it.
        this.Make("SettingsPanel/Panel/Content/combo_box_language/ComboBox").AddComponent<LanguageComboBox>().HideObjects = toggles;
        this.Make("SettingsPanel").AddComponent<SettingsPanelBehaviour>();
        this.Screen = this.Canvas.AddComponent<CustomSelectionBehaviour>();
    }

    /// <summary>
    /// The component T of the object at path under Canvas.
    /// </summary>
    public T Find<T>(string path)
    {
        // For a path that is not there, Transform.Find returns null and this call then throws.
        return this.Canvas.transform.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Whether the object at path under Canvas is set active.
    /// </summary>
    public bool Shown(string path)
    {
        return this.Canvas.transform.Find(path).gameObject.activeSelf;
    }

    /// <summary>
    /// The object at path under Canvas, made with its missing parents when it is not there yet.
    /// </summary>
    private GameObject Make(string path)
    {
        Transform found = this.Canvas.transform.Find(path);
        if (found != null)
        {
            return found.gameObject;
        }
        int slash = path.LastIndexOf('/');
        GameObject made = new GameObject(path.Substring(slash + 1));
        // For "SELECTED/btn_start/Text", slash is 18, the name is "Text" and the parent comes from
        // Make("SELECTED/btn_start"), which in turn makes SELECTED under Canvas. With no slash,
        // slash is -1 and the whole path is the name.
        made.transform.parent = slash < 0 ? this.Canvas.transform : this.Make(path.Substring(0, slash)).transform;
        return made;
    }

    /// <summary>
    /// A combo box's label and its closed list of three items.
    /// </summary>
    private void MakeComboBox(string path)
    {
        for (int i = 1; i <= 3; i++)
        {
            this.Make(path + "/ItemsPanel/ScrollRect/VerticalLayout/Item" + i + "/Text").AddComponent<Text>();
        }
        // Transform.Find also walks inactive objects, so hiding ItemsPanel leaves it reachable
        // while the list starts closed.
        this.Make(path + "/ItemsPanel").SetActive(false);
        this.Make(path + "/InputField/Text").AddComponent<Text>();
    }

    private static Sprite Blank(int size)
    {
        return Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
    }
}
