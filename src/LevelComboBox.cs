using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Combo box that shows the level of the custom puzzle in the current language.
/// </summary>
public class LevelComboBox : MonoBehaviour
{
    private GameObject itemsPanel;
    private Text inputFieldText;

    void Awake()
    {
        itemsPanel = transform.Find("ItemsPanel").gameObject;
        inputFieldText = transform.Find("InputField/Text").gameObject.GetComponent<Text>();
    }

    /// <summary>
    /// Stores the level and shows its label: 2 is normal, 3 is hard and anything else is easy, as
    /// the grid size is chosen when the game starts.
    /// </summary>
    public void OnSelect(int level)
    {
        SettingsManager.Instance.CustomLevel = level;
        PlayerPrefs.Save();

        switch (level)
        {
            case 2:
                this.inputFieldText.text = I18NManager.Instance.GetText("LevelNormal");
                break;
            case 3:
                this.inputFieldText.text = I18NManager.Instance.GetText("LevelHard");
                break;
            default:
                this.inputFieldText.text = I18NManager.Instance.GetText("LevelEasy");
                break;
        }

        this.itemsPanel.SetActive(false);
    }
}
