/*
 * Shows the current language's name and flag in a drop-down box, opens and closes the list of
 * languages, and maps a picked item index to a language. Names come from I18NManager, so they
 * appear in the active language. Selected only changes this display.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LanguageComboBox : MonoBehaviour
{
	private GameObject itemsPanel;
	private Text inputFieldText;
	private Image inputFieldImage;
	private SystemLanguage selected;

	/// <summary>
	/// These objects are hidden while the list is open, typically controls that it overlaps.
	/// </summary>
	public List<GameObject> HideObjects;

	private Sprite englishSprite;
	private Sprite spanishSprite;
	private Sprite frenchSprite;

	public SystemLanguage Selected
	{
		get
		{
			return this.selected;
		}
		set
		{
			this.selected = value;
			this.inputFieldText.text = GetLanguageString(value);
			this.inputFieldImage.sprite = GetLanguageSprite(value);
		}
	}

    /// <summary>
    /// I18NManager.Instance must already exist, since Selected reads the current language and the
    /// translated names.
    /// </summary>
    void Awake()
    {
        itemsPanel = transform.Find("ItemsPanel").gameObject;
        inputFieldText = transform.Find("InputField/Text").gameObject.GetComponent<Text>();
        inputFieldImage = transform.Find("InputField/Image").gameObject.GetComponent<Image>();

        // Flag sprites are loaded from a Resources folder; a missing one loads as null.
        englishSprite = Resources.Load<Sprite>("Sprites/lang_en");
        spanishSprite = Resources.Load<Sprite>("Sprites/lang_es");
        frenchSprite = Resources.Load<Sprite>("Sprites/lang_fr");
        
        Selected = I18NManager.Instance.CurrentLanguage;
    }

    private string GetLanguageString(SystemLanguage lang)
    {
        switch (lang)
        {
            case SystemLanguage.Spanish:
                return I18NManager.Instance.GetText("SettingsLanguageSpanish");
            case SystemLanguage.French:
                return I18NManager.Instance.GetText("SettingsLanguageFrench");
            default:
                return I18NManager.Instance.GetText("SettingsLanguageEnglish");
        }
    }

    private Sprite GetLanguageSprite(SystemLanguage lang)
    {
        switch (lang)
        {
            case SystemLanguage.Spanish:
                return this.spanishSprite;
            case SystemLanguage.French:
                return this.frenchSprite;
            default:
                return this.englishSprite;
        }
    }

    public void ShowPanel()
	{
		// Each hidden object takes the list's state from before the toggle. If the list was open,
		// the objects reappear and the list closes; if it was closed, they hide and the list
		// opens.
		foreach (GameObject go in this.HideObjects)
		{
			go.SetActive(this.itemsPanel.activeSelf);
		}

		if (this.itemsPanel.activeSelf)
		{
            this.itemsPanel.SetActive(false);
		}
		else
		{
            this.itemsPanel.SetActive(true);
		}
	}

    /// <summary>
    /// Index 1 picks Spanish, 2 picks French, and 0 or any other value picks English. The list is
    /// then closed and the hidden objects are shown again.
    /// </summary>
    public void OnSelect(int lang)
	{
        SystemLanguage inputLang = SystemLanguage.English;

        if (lang == 1)
        {
            inputLang = SystemLanguage.Spanish;
        }
        else if (lang == 2)
        {
            inputLang = SystemLanguage.French;
        }

        this.Selected = inputLang;
        foreach (GameObject go in this.HideObjects)
        {
            go.SetActive(true);
        }
        this.itemsPanel.SetActive(false);
	}
}
