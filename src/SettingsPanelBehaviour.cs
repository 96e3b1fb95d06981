/*
 * Drives a settings popup: on wake it finds its toggles, language combo box and the scene's music
 * source, fills them from the settings and i18n singletons, and translates its labels. Show
 * reloads the controls from the stored values before activating the panel, so edits left unsaved
 * on an earlier opening are dropped. SaveSettings writes the controls back, retranslates if the
 * language changed, persists preferences, raises the numbers event, starts or stops the music, and
 * hides the panel. Hide closes it without writing anything.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingsPanelBehaviour : MonoBehaviour
{
    // Singleton managers
    private I18NManager i18n;
    private SettingsManager settings;

    // GUI objects
    private LanguageComboBox cbSettingsLanguage;
    private Toggle tglMusic;
    private Toggle tglSoundEffects;
    private Toggle tglNumbers;

    // Events
    public event EventHandler<System.EventArgs> OnShowNumbersChanged;

    // Misc stuff
	private AudioSource backgroundMusic;

    void Awake() {
        // Get singleton objects
        i18n = I18NManager.Instance;
        settings = SettingsManager.Instance;

        // Setup runs only when both singletons exist; the other methods here read the fields it
        // fills.
        if (i18n != null && settings != null) {
            InitializeGUI();
            InitializeLanguageStrings();
        }
    }

    void InitializeGUI() {
        cbSettingsLanguage = gameObject.transform.FindChild("Panel/Content/combo_box_language/ComboBox").gameObject.GetComponent<LanguageComboBox>();
        tglMusic = gameObject.transform.FindChild("Panel/Content/tgl_music").gameObject.GetComponent<Toggle>();
        tglSoundEffects = gameObject.transform.FindChild("Panel/Content/tgl_sound_effects").gameObject.GetComponent<Toggle>();
        tglNumbers = gameObject.transform.FindChild("Panel/Content/tgl_numbers").gameObject.GetComponent<Toggle>();

		// The leading slash makes Find search from the scene root rather than under this panel, so
		// a top-level object named MusicAudio must exist.
		backgroundMusic = this.gameObject.transform.Find("/MusicAudio").gameObject.GetComponent<AudioSource>();

        tglMusic.isOn = settings.MusicEnabled;
        tglSoundEffects.isOn = settings.SoundEffectsEnabled;
        tglNumbers.isOn = settings.ShowNumbersEnabled;
    }

    void InitializeLanguageStrings() {
        i18n.TranslateTextElement("Panel/Header/Text", "SettingsTitle", gameObject);
        i18n.TranslateTextElement("Panel/Content/txt_language_text", "SettingsLanguage", gameObject);
        i18n.TranslateTextElement("Panel/Content/txt_music_text", "SettingsMusic", gameObject);
        i18n.TranslateTextElement("Panel/Content/txt_sound_effects_text", "SettingsSoundEffects", gameObject);
        i18n.TranslateTextElement("Panel/Content/txt_numbers_text", "SettingsNumbers", gameObject);
        i18n.TranslateTextElement("Panel/Footer/btn_save/Text", "SaveButton", gameObject);
        i18n.TranslateTextElement("Panel/Footer/btn_cancel/Text", "CancelButton", gameObject);

        // The combo box item labels are looked up under the combo box's own object, not under the
        // panel.
        i18n.TranslateTextElement("ItemsPanel/ScrollRect/VerticalLayout/Item1/Text", "SettingsLanguageEnglish", cbSettingsLanguage.gameObject);
        i18n.TranslateTextElement("ItemsPanel/ScrollRect/VerticalLayout/Item2/Text", "SettingsLanguageSpanish", cbSettingsLanguage.gameObject);
        i18n.TranslateTextElement("ItemsPanel/ScrollRect/VerticalLayout/Item3/Text", "SettingsLanguageFrench", cbSettingsLanguage.gameObject);
    }

	public void Show() {
        tglMusic.isOn = settings.MusicEnabled;
        tglSoundEffects.isOn = settings.SoundEffectsEnabled;
        tglNumbers.isOn = settings.ShowNumbersEnabled;

        cbSettingsLanguage.Selected = i18n.CurrentLanguage;

		gameObject.SetActive (true);
	}

	/// <summary>
	/// Nothing is written back here, so toggle edits are discarded; Show reloads the stored values
	/// next time.
	/// </summary>
	public void Hide() {
		gameObject.SetActive (false);
	}

    public void SaveSettings() {
        // Change language if necessary
        if (i18n.CurrentLanguage != cbSettingsLanguage.Selected) {
            i18n.CurrentLanguage = cbSettingsLanguage.Selected;
            // Re-translating relabels the panel and combo box items in the newly chosen language.
            InitializeLanguageStrings();
        }

        settings.MusicEnabled = tglMusic.isOn;
        settings.SoundEffectsEnabled = tglSoundEffects.isOn;
        settings.ShowNumbersEnabled = tglNumbers.isOn;

		// save the settings
		PlayerPrefs.Save();

        // Call the event
        if(OnShowNumbersChanged != null)
            OnShowNumbersChanged.Invoke(this, null);

		// play or stop the music depending on the user selection
		if (tglMusic.isOn) {
			// Checking isPlaying first keeps a track that is already playing from restarting at
			// the beginning.
			if (!backgroundMusic.isPlaying)	{
				backgroundMusic.Play();
			}
		} else {
			if (backgroundMusic.isPlaying)	{
				backgroundMusic.Stop();
			}
		}

		// close the popup
		gameObject.SetActive(false);

	}
}
