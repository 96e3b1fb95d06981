/*
 * Checks the screen's controls other than the picture: the level box, the start that hands the
 * grid to the board scene, the Menu and Escape keys, the settings panel, the language box, the
 * translations and dragging a piece. Several checks set Application.persistentDataPath to the same
 * folder before reading settings. That setter empties PlayerPrefs' memory, so the values have to
 * come back from the saved file, which proves they were written and not merely held. Key presses
 * and drags take effect only as frames play.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level, the start, the keys, the settings, the translations and the piece drag.
/// </summary>
public class ScreenTests : SceneTest
{
    /// <summary>
    /// Paths under the settings panel's content, where its toggles and the language box sit.
    /// </summary>
    private const string Content = "SettingsPanel/Panel/Content/";
    private const string LanguageBox = Content + "combo_box_language/ComboBox";

    [Fact]
    public void LevelIsStoredAndItsLabelFollowsTheLanguage()
    {
        this.Open();
        LevelComboBox levels = this.scene.Find<LevelComboBox>("SELECTED/LevelComboBox/ComboBoxLevel");

        // The level label changes at once on selection; after a language change and a frame, it
        // reads in French.
        levels.OnSelect(2);
        Assert.Equal("Normal (4x4)", this.Text("SELECTED/LevelComboBox/ComboBoxLevel/InputField/Text"));
        levels.OnSelect(3);
        I18NManager.Instance.CurrentLanguage = SystemLanguage.French;
        Frames();

        Assert.Equal("Difficile (5x5)", this.Text("SELECTED/LevelComboBox/ComboBoxLevel/InputField/Text"));
        Application.persistentDataPath = this.folder;
        Assert.Equal(3, SettingsManager.Instance.CustomLevel);
    }

    /// <summary>
    /// The grid side is the level plus two: level 1 gives 3x3, level 2 gives 4x4 and level 3 gives
    /// 5x5.
    /// </summary>
    [Theory]
    [InlineData(2, 4)]
    [InlineData(3, 5)]
    [InlineData(1, 3)]
    public void StartHandsThePictureAndGridToTheBoardAndLoadsScene2(int level, int splitNr)
    {
        this.Open();
        this.scene.Find<LevelComboBox>("SELECTED/LevelComboBox/ComboBoxLevel").OnSelect(level);
        // Selection 1 is Gallery[0], whose texture becomes the board's source.
        this.scene.Screen.SelectedChange(1);

        this.scene.Screen.StartCustomGame();
        Assert.Equal("Loading game. Please wait...", this.Text("LoadingPanel/Panel/Content/txt_loading_text"));
        Frames();

        Assert.Equal(splitNr, SliderBehaviour.SplitNr);
        Assert.True(SliderBehaviour.IsCustomGame);
        Assert.Same(this.scene.Gallery[0].texture, SliderBehaviour.Source);
        Assert.Equal(256, SliderBehaviour.SourceRect.width);
        Assert.Equal(2, Engine.LoadedScene);
        Assert.True(this.scene.Canvas == null);
        Assert.NotNull(I18NManager.Instance);
    }

    [Fact]
    public void BackClosesTheSettingsOrLeavesAndMenuOpensAndClosesThem()
    {
        this.Open();
        // Releasing Menu toggles the panel: the first release opens it and the second closes it.
        Input.ReleaseKey(KeyCode.Menu);
        Frames();
        Assert.True(this.scene.Shown("SettingsPanel"));
        Input.ReleaseKey(KeyCode.Menu);
        Frames();
        Assert.False(this.scene.Shown("SettingsPanel"));

        // With the panel open, Escape only closes it and LoadedScene stays -1. A second Escape,
        // with the panel closed, loads scene 0.
        Input.ReleaseKey(KeyCode.Menu);
        Frames();
        Input.ReleaseKey(KeyCode.Escape);
        Frames();
        Assert.False(this.scene.Shown("SettingsPanel"));
        Assert.Equal(-1, Engine.LoadedScene);

        Input.ReleaseKey(KeyCode.Escape);
        Frames();
        Assert.Equal(0, Engine.LoadedScene);
    }

    [Fact]
    public void SavingStoresTheSettingsAndChangesTheLanguage()
    {
        this.Open();
        SettingsPanelBehaviour panel = this.scene.Find<SettingsPanelBehaviour>("SettingsPanel");
        AudioSource music = GameObject.Find("MusicAudio").GetComponent<AudioSource>();
        // Counts OnShowNumbersChanged. Each save raises it once, even the second save, where the
        // numbers toggle is left as saved.
        int told = 0;
        panel.OnShowNumbersChanged += (s, e) => told++;
        panel.Show();
        this.scene.Find<Toggle>(Content + "tgl_music").isOn = false;
        this.scene.Find<Toggle>(Content + "tgl_sound_effects").isOn = false;
        this.scene.Find<Toggle>(Content + "tgl_numbers").isOn = true;
        // Item 2 of the language box is French.
        this.scene.Find<LanguageComboBox>(LanguageBox).OnSelect(2);

        panel.SaveSettings();
        // The panel's own header is translated during SaveSettings; the common header changes only
        // on the next frame.
        Assert.Equal("Paramètres", this.Text("SettingsPanel/Panel/Header/Text"));
        Assert.Equal("Custom images", this.Text("CommonHeader/Title"));
        Engine.PlayFrame();
        Assert.Equal("Images personnalisées", this.Text("CommonHeader/Title"));

        Assert.False(this.scene.Shown("SettingsPanel"));
        Assert.Equal(1, told);
        Assert.False(music.isPlaying);
        Application.persistentDataPath = this.folder;
        Assert.False(SettingsManager.Instance.MusicEnabled);
        Assert.False(SettingsManager.Instance.SoundEffectsEnabled);
        Assert.True(SettingsManager.Instance.ShowNumbersEnabled);
        Assert.Equal((int)SystemLanguage.French, PlayerPrefs.GetInt("CurrentLanguage"));

        panel.Show();
        this.scene.Find<Toggle>(Content + "tgl_music").isOn = true;
        panel.SaveSettings();
        Assert.True(music.isPlaying);
        Assert.Equal(2, told);
    }

    [Fact]
    public void ShowDropsUnsavedEdits()
    {
        this.Open();
        SettingsPanelBehaviour panel = this.scene.Find<SettingsPanelBehaviour>("SettingsPanel");
        panel.Show();
        this.scene.Find<Toggle>(Content + "tgl_numbers").isOn = true;
        this.scene.Find<LanguageComboBox>(LanguageBox).OnSelect(1);
        panel.Hide();

        // Show reloads the toggles and the language choice from the saved settings, discarding the
        // edits made before Hide.
        panel.Show();

        Assert.False(this.scene.Find<Toggle>(Content + "tgl_numbers").isOn);
        Assert.Equal(SystemLanguage.English, this.scene.Find<LanguageComboBox>(LanguageBox).Selected);
    }

    [Fact]
    public void LanguageBoxOpensClosesAndShowsTheChoiceOnly()
    {
        this.Open();
        LanguageComboBox box = this.scene.Find<LanguageComboBox>(LanguageBox);

        box.ShowPanel();
        Assert.True(this.scene.Shown(LanguageBox + "/ItemsPanel"));
        Assert.False(this.scene.Shown(Content + "tgl_music"));
        // ShowPanel toggles the item list; while the list is open, the toggles beneath it are
        // hidden.
        box.ShowPanel();
        Assert.False(this.scene.Shown(LanguageBox + "/ItemsPanel"));
        Assert.True(this.scene.Shown(Content + "tgl_music"));

        box.ShowPanel();
        // Choosing an item closes the list and shows the name and flag of the choice, but does not
        // change the language in use.
        box.OnSelect(1);
        Assert.False(this.scene.Shown(LanguageBox + "/ItemsPanel"));
        Assert.True(this.scene.Shown(Content + "tgl_numbers"));
        Assert.Equal("Spanish", this.Text(LanguageBox + "/InputField/Text"));
        Assert.Equal("lang_es", this.scene.Find<Image>(LanguageBox + "/InputField/Image").sprite.name);
        Assert.Equal(SystemLanguage.English, I18NManager.Instance.CurrentLanguage);
    }

    [Fact]
    public void TranslationsFollowTheSavedChoiceElseTheSystemLanguage()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        // The culture es-ES gives the two-letter name es, whose English name Spanish parses to
        // SystemLanguage.Spanish, so the screen opens in Spanish.
        CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
        try
        {
            this.Open();
            Assert.Equal("Empezar", this.Text("SELECTED/btn_start/Text"));
            Assert.Equal("", I18NManager.Instance.GetText("NoSuchKey"));

            int told = 0;
            I18NManager.Instance.OnLanguageChanged += (s, e) => told++;
            // Setting the language already in use raises no second OnLanguageChanged.
            I18NManager.Instance.CurrentLanguage = SystemLanguage.French;
            I18NManager.Instance.CurrentLanguage = SystemLanguage.French;
            Assert.Equal(1, told);
            Assert.Equal("Commencer", I18NManager.Instance.GetText("StartButton"));
            PlayerPrefs.Save();

            // After a restart that reads the saved file, the stored French wins over the Spanish
            // system language.
            Engine.Reset();
            Application.persistentDataPath = this.folder;
            this.Open();
            Assert.Equal("Commencer", this.Text("SELECTED/btn_start/Text"));
        }
        finally
        {
            // The culture is restored so that later tests, which run one after another, see the
            // culture they started with.
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void DraggedPieceFollowsThePointerWithinItsLimits()
    {
        DragTransform piece = new GameObject("Piece").AddComponent<DragTransform>();
        string dropped = null;
        piece.OnPieceDrop += (row, column) => dropped = row + "," + column;
        // As the drags below show, x is held between -100 and 100 and y goes no lower than -50.
        piece.SetLimits(-100, 100, 50, -50);
        piece.SetPosition(1, 2);

        // RIGHT moves x only: the 20 of upward drag is dropped, 300 is held at 100 and -500 at
        // -100.
        piece.SetDragDirection(DragDirection.RIGHT);
        this.Drag(piece, 60, 20);
        Assert.Equal(new Vector3(60, 0, 0), piece.transform.localPosition);
        this.Drag(piece, 300, 0);
        Assert.Equal(new Vector3(100, 0, 0), piece.transform.localPosition);
        this.Drag(piece, -500, 0);
        Assert.Equal(new Vector3(-100, 0, 0), piece.transform.localPosition);

        // UP moves y only, with x kept at -100: first 30 up, then 200 down, held at -50.
        piece.SetDragDirection(DragDirection.UP);
        this.Drag(piece, 10, 30);
        Assert.Equal(new Vector3(-100, 30, 0), piece.transform.localPosition);
        this.Drag(piece, 0, -200);
        Assert.Equal(new Vector3(-100, -50, 0), piece.transform.localPosition);

        // A piece that cannot move still reports its row and column, 1 and 2, on release.
        // Resetting dropped makes sure the report comes from this drag.
        piece.SetDragDirection(DragDirection.CANNOT_DRAG);
        dropped = null;
        this.Drag(piece, 40, 40);
        Assert.Equal(new Vector3(-100, -50, 0), piece.transform.localPosition);
        Assert.Equal("1,2", dropped);
    }

    /// <summary>
    /// Presses at the origin, moves the pointer by (dx, dy) in two frames, then releases.
    /// </summary>
    private void Drag(DragTransform piece, float dx, float dy)
    {
        // The piece is pressed at the origin, and the halfway and full positions are each seen by
        // one frame before release.
        Input.mousePosition = new Vector3(0, 0, 0);
        piece.OnMouseDown(new BaseEventData());
        Input.mousePosition = new Vector3(dx / 2, dy / 2, 0);
        Engine.PlayFrame();
        Input.mousePosition = new Vector3(dx, dy, 0);
        Engine.PlayFrame();
        piece.OnMouseUp(new BaseEventData());
    }
}
