/*
 * Drives the custom-puzzle screen: the player picks a gallery picture or, through an Android image
 * picker, a photo, which is loaded, scaled and cropped to a 1024x1024 texture, saved as the last
 * custom image and shown as the preview. Start wires up the UI, translates its labels and reloads
 * the last saved image. The loading panel and the Start and Rotate buttons are toggled by the
 * coroutines as each step runs. Language changes arrive through an event and are queued for Update
 * to apply. Starting a game hands the selected sprite and grid size to SliderBehaviour through
 * static fields, then loads scene 2.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

public class CustomSelectionBehaviour : MonoBehaviour
{
    /// <summary>
    /// File name of the last custom image. It is looked up under Application.persistentDataPath and
    /// is also the name passed to TextureManager.SaveToFile, so an image saved here is found again
    /// on the next visit.
    /// </summary>
    private const string LAST_CUSTOM_IMAGE = "last_custom_image.jpg";

    // Attributes
    private Image imgSelected;
    private GameObject pnlSettings;
    private SettingsPanelBehaviour settingsPanelBehaviour;
    private GameObject pnlLoading;
	private Text txtLoading;
    private Button btnStartGame;
    private GameObject btnRotate;
    private AudioSource backgroundMusic;
    /// <summary>
    /// The custom texture this screen owns. It is destroyed before a new image replaces it, and
    /// Rotate works on it.
    /// </summary>
    private Texture2D texture;
    /// <summary>
    /// The preview's initial sprite, captured in InitializeGUI and restored whenever the shown
    /// texture is destroyed or no image is available.
    /// </summary>
    private Sprite sprNoImage;
    private I18NManager i18n;
    private SettingsManager settings;
	private GameObject cbLevel;
    /// <summary>
    /// Actions queued by OnLanguageChanged and run in order at the start of each Update.
    /// </summary>
    public readonly Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();

    #region Android Variables
    private AndroidJavaObject activityContext = null;
    /// <summary>
    /// Picked file path, stored by OnImageSelected and read by LoadCustomImage, which is started
    /// right after it is set.
    /// </summary>
    private string customPath;
    #endregion

    /// <summary>
    /// InitializeGUI must run first, since the language strings, HideAllPanels and the image
    /// loaders all use the objects it looks up.
    /// </summary>
    void Start()
    {
        i18n = I18NManager.Instance;
        settings = SettingsManager.Instance;
        i18n.OnLanguageChanged += this.OnLanguageChanged;
        InitializeGUI();
        InitializeLanguageStrings();
        HideAllPanels();

        if (File.Exists(string.Format("{0}/{1}", Application.persistentDataPath, LAST_CUSTOM_IMAGE)))
        {
            StartCoroutine("LoadLastCustomImage");
        }
    }

    /// <summary>
    /// Shows the ad banner if one already exists, otherwise asks the manager to load one. Nothing
    /// happens when no manager instance exists.
    /// </summary>
    void Awake()
    {
        if (AdmobManager.Instance != null && AdmobManager.Instance.BannerView != null)
        {
            AdmobManager.Instance.BannerView.Show();
        }
        else if (AdmobManager.Instance != null)
        {
            AdmobManager.Instance.LoadBanner();
        }
    }

    /// <summary>
    /// The manager outlives the scene, so the handler is removed with the screen.
    /// </summary>
    void OnDestroy()
    {
        this.i18n.OnLanguageChanged -= this.OnLanguageChanged;
    }

    /// <summary>
    /// The handler does not touch the UI directly; the retranslation is queued and applied on the
    /// next Update.
    /// </summary>
    private void OnLanguageChanged(object sender, System.EventArgs e)
    {
        ExecuteOnMainThread.Enqueue(() => InitializeLanguageStrings());
    }

    void Update()
    {
        // Drains the whole queue, so several language changes within one frame all run here.
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }

        // Escape closes the settings panel if it is open, otherwise returns to scene 0. Menu
        // toggles the settings panel.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (this.pnlSettings.activeInHierarchy)
            {
                this.settingsPanelBehaviour.Hide();
            }
            else
            {
                SceneManager.LoadScene(0);
            }
        }
        else if (Input.GetKeyUp(KeyCode.Menu))
        {
            if (this.pnlSettings.activeInHierarchy)
            {
                this.settingsPanelBehaviour.Hide();
            }
            else
            {
                this.settingsPanelBehaviour.Show();
            }
        }
    }

    private void InitializeGUI()
    {
        pnlSettings = gameObject.transform.FindChild("SettingsPanel").gameObject;
        settingsPanelBehaviour = pnlSettings.GetComponent<SettingsPanelBehaviour>();

        this.pnlLoading = gameObject.transform.FindChild("LoadingPanel").gameObject;
		this.txtLoading = this.pnlLoading.transform.FindChild("Panel/Content/txt_loading_text").gameObject.GetComponent<Text>();
		this.cbLevel = this.gameObject.transform.FindChild("SELECTED/LevelComboBox/ComboBoxLevel").gameObject;
		this.imgSelected = this.gameObject.transform.FindChild("SELECTED/img_selected").gameObject.GetComponent<Image>();
        this.btnStartGame = this.gameObject.transform.FindChild("SELECTED/btn_start").GetComponent<Button>();
        this.btnRotate = this.gameObject.transform.FindChild("SELECTED/btn_rotate").gameObject;

        // The music object is looked up from the hierarchy root. If it is missing, Find returns
        // null and the resulting exception is swallowed, so the screen still starts without music.
        try
        {
            this.backgroundMusic = this.gameObject.transform.Find("/MusicAudio").gameObject.GetComponent<AudioSource>();
            if (settings.MusicEnabled && !this.backgroundMusic.isPlaying)
            {
                this.backgroundMusic.Play();
            }
        }
        catch
        {
        }

        // Taken before any image is loaded, so this is the placeholder the scene was built with.
        this.sprNoImage = imgSelected.sprite;
        this.CanStartGame(false);
    }

    private void InitializeLanguageStrings()
    {
        this.i18n.TranslateTextElement("/Canvas/CommonHeader/Title", "CustomPuzzle");
        this.i18n.TranslateTextElement("/Canvas/SELECTED/btn_start/Text", "StartButton");
        this.i18n.TranslateTextElement("/Canvas/SELECTED/btn_select/Text", "SelectButton");
        // Passes the saved custom level to the level combo box before its item labels are
        // translated.
        this.cbLevel.GetComponent<LevelComboBox>().OnSelect(settings.CustomLevel);
        // These paths are relative to the combo box and the loading panel, unlike the root-based
        // paths above.
        this.i18n.TranslateTextElement("ItemsPanel/ScrollRect/VerticalLayout/Item1/Text", "LevelEasy", cbLevel);
        this.i18n.TranslateTextElement("ItemsPanel/ScrollRect/VerticalLayout/Item2/Text", "LevelNormal", cbLevel);
        this.i18n.TranslateTextElement("ItemsPanel/ScrollRect/VerticalLayout/Item3/Text", "LevelHard", cbLevel);
        this.i18n.TranslateTextElement("Panel/Header/Text", "LoadingTitle", this.pnlLoading);
    }

    // Start the Game
    private IEnumerator StartGame()
    {
        this.txtLoading.text = this.i18n.GetText("LoadingText");
        pnlLoading.SetActive(true);
        // The short wait lets the loading panel render before the blocking scene load.
        yield return new WaitForSeconds(0.3f);

        // Static fields keep their values across the scene load, so the game scene can read the
        // grid size and picture. For example, level 2 gives a 4x4 grid.
        SliderBehaviour.SplitNr = GetSplitNumber(settings.CustomLevel);
        SliderBehaviour.IsCustomGame = true;
        SliderBehaviour.Source = this.imgSelected.sprite.texture;
        SliderBehaviour.SourceRect = this.imgSelected.sprite.rect;
        
        SceneManager.LoadScene(2);
    }

    private IEnumerator LoadLastCustomImage()
    {
        this.txtLoading.text = this.i18n.GetText("LoadingLastCustomImage");
        this.pnlLoading.SetActive(true);
        this.CanStartGame(false);
        yield return null;

        string strPath = string.Format("{0}/{1}", Application.persistentDataPath, LAST_CUSTOM_IMAGE);
        FileInfo fi = new FileInfo(strPath);
        FileStream fs = fi.OpenRead();

        // A file of 2 bytes or fewer is not decoded. The preview is left as it was, Start stays
        // disabled and only the loading panel is hidden.
        if (fs.Length > 2)
        {
            // Read the bytes from the image.
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);

            // The sprite is reset to the placeholder so the preview never points at the destroyed
            // texture. Unloading and collecting then free its memory before the next allocation.
            if (this.texture != null)
            {
                Debug.Log("Destroying sprite");
                Destroy(this.texture);
                this.texture = null;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                this.imgSelected.sprite = this.sprNoImage;
            }
            // LoadImage resizes the 1x1 texture to the decoded image's size. The fixed 1024x1024
            // rect relies on the saved file being the cropped 1024x1024 result.
            this.texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            this.texture.LoadImage(bytes);
            Rect rect = new Rect(0, 0, 1024, 1024);
            this.imgSelected.sprite = Sprite.Create(this.texture, rect, new Vector2(0, 0));
            this.CanStartGame(true);

            yield return null;
        }
        fs.Close();
        fs.Dispose();
        fs = null;

        this.pnlLoading.SetActive(false);
    }

    private IEnumerator LoadCustomImage()
    {
		this.txtLoading.text = this.i18n.GetText("LoadingSelectedImage");
		this.pnlLoading.SetActive(true);
        this.CanStartGame(false);

        yield return null;

        // customPath must already have been set by OnImageSelected.
        FileInfo fi = new FileInfo(customPath);
        FileStream fs = fi.OpenRead();

        // When the file is 2 bytes or fewer, Start stays disabled.
        if (fs.Length > 2)
        {
            // Read the bytes from the image.
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);

            this.txtLoading.text = this.i18n.GetText("CreatingTexture");
            // Each status change is followed by a yield, so the new text is drawn before the next
            // long step runs.
            yield return null;

            if (this.texture != null)
            {
                Debug.Log("Destroying sprite");
                Destroy(this.texture);
                this.texture = null;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                this.imgSelected.sprite = this.sprNoImage;
            }

            this.texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            this.texture.LoadImage(bytes);

			int width = this.texture.width;
			int height = this.texture.height;

            // Both sides must be at least 1024. For example, 1920x1080 passes, while 800x1200 goes
            // to the size error.
            if (width >= 1024 && height >= 1024)
            {
                Debug.Log("Width: " + width + " Height: " + height);
                float newWidth;
                float newHeight;

                // The shorter side is scaled to 1024 and the longer side keeps the aspect ratio.
                // For 3000x2000, newHeight is 1024 and newWidth is 3000 * (1024 / 2000) = 1536,
                // giving 1536x1024 before cropping to 1024x1024. Because newHeight is a float, the
                // division is not integer division.
                if (width >= height)
                {
                    newHeight = 1024;
                    newWidth = (width * (newHeight / height));
                }
                else
                {
                    newWidth = 1024;
                    newHeight = (height * (newWidth / width));
                }

                Debug.Log("NewWidth: " + newWidth + " NewHeight: " + newHeight);

                this.txtLoading.text = this.i18n.GetText("ScalingTexture");
                yield return null;

                this.texture = TextureManager.ScaleTexture(this.texture, (int)newWidth, (int)newHeight);

                this.txtLoading.text = this.i18n.GetText("CroppingTexture");
                yield return null;

                this.texture = TextureManager.CropTexture(this.texture, 1024, 1024);

                this.txtLoading.text = this.i18n.GetText("CreateSprite");
                yield return null;

                // Saved after cropping, so the file holds the 1024x1024 texture that
                // LoadLastCustomImage later reads.
                TextureManager.SaveToFile(this.texture, LAST_CUSTOM_IMAGE);

                Rect rect = new Rect(0, 0, 1024, 1024);
                this.imgSelected.sprite = Sprite.Create(this.texture, rect, new Vector2(0, 0));

                yield return null;

                this.CanStartGame(true);
            }
            else
            {
                // After the error has shown for two seconds, the previously saved image is
                // reloaded if one exists. Otherwise the placeholder is shown and Start stays
                // disabled.
                this.txtLoading.text = this.i18n.GetText("ImageSizeError");
                yield return new WaitForSeconds(2f);

                if (File.Exists(string.Format("{0}/{1}", Application.persistentDataPath, LAST_CUSTOM_IMAGE)))
                {
                    StartCoroutine("LoadLastCustomImage");
                }
                else
                {
                    this.imgSelected.sprite = this.sprNoImage;
                    this.CanStartGame(false);
                }
            }
        }
        fs.Dispose();
        fs = null;

        this.pnlLoading.SetActive(false);
    }

    private IEnumerator RotateSelected()
    {
        this.pnlLoading.SetActive(true);
        this.txtLoading.text = this.i18n.GetText("RotatingTexture");
        yield return null;

        // Turns the current texture by 180 degrees and overwrites the saved file, so the rotation
        // persists. Rotate becomes visible only after a custom texture has been loaded, so texture
        // is set here.
        this.texture = TextureManager.RotateTexture(this.texture, 180f);
        TextureManager.SaveToFile(this.texture, LAST_CUSTOM_IMAGE);

        Rect rect = new Rect(0, 0, 1024, 1024);
        this.imgSelected.sprite = Sprite.Create(this.texture, rect, new Vector2(0, 0));

        this.pnlLoading.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Used for picker errors; the message is shown on the loading panel for three seconds.
    /// </summary>
    private IEnumerator ShowImageSelectedError(string message)
    {
        this.txtLoading.text = message;
        this.pnlLoading.SetActive(true);
        yield return new WaitForSeconds(3f);
        this.pnlLoading.SetActive(false);
    }

	private void HideAllPanels()
	{
		this.pnlLoading.SetActive(false);
        this.settingsPanelBehaviour.Hide();
	}
    
    /// <summary>
    /// Maps the saved level to the grid size: 2 gives 4, 3 gives 5, and 1 or any other value gives
    /// 3.
    /// </summary>
    private int GetSplitNumber(int level)
    {
        switch (level)
        {
            case 2:
                return 4;
            case 3:
                return 5;
            default:
                return 3;
        }
    }

    /// <summary>
    /// Start and Rotate are switched together, so Rotate appears only when a playable custom image
    /// is loaded.
    /// </summary>
    private void CanStartGame(bool startGame)
    {
        this.btnStartGame.interactable = startGame;
        this.btnRotate.SetActive(startGame);
    }

    /// <summary>
    /// Copies the sprite of gallery item `index` into the selected preview. Start is enabled, and
    /// Rotate hidden, since it turns only the custom picture.
    /// </summary>
    public void SelectedChange(int index)
    {
        // For index 3 this looks up "PAGE1/level_1_3/img_level".
        string path = string.Format("PAGE1/level_1_{0}/img_level", index);
        Image imgLevel = this.gameObject.transform.FindChild(path).gameObject.GetComponent<Image>();
        this.imgSelected.sprite = imgLevel.sprite;
        this.btnStartGame.interactable = true;
        this.btnRotate.SetActive(false);
    }

    public void StartCustomGame()
    {
        StartCoroutine("StartGame");
    }

	public void SelectImage()
	{
        // The activity object is fetched once from a static field of the Android activity class
        // and reused on later calls.
        if (this.activityContext == null)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.ralranor.android.CustomActivity"))
            {
                this.activityContext = jc.GetStatic<AndroidJavaObject>("myActivity");
            }
        }

        // The picker is launched through runOnUiThread because Android UI work must run on its UI
        // thread, not on Unity's.
        this.activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            // Pick from image gallery
            this.activityContext.Call("PickImage");
        }));
	}

    /// <summary>
    /// Takes the picked file path as a string. An empty string means nothing was picked, so the
    /// loading panel is hidden and nothing is loaded.
    /// </summary>
    public void OnImageSelected(string path)
	{
        if (path == string.Empty)
        {
            this.pnlLoading.SetActive(false);
            return;
        }

		Debug.Log("OnImageSelected: " + path);

		try
		{
            // The path is kept in a field because LoadCustomImage takes no parameter.
            this.customPath = path;
            StartCoroutine("LoadCustomImage");
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
	}

    /// <summary>
    /// An empty message is ignored; any other message is logged and shown for three seconds.
    /// </summary>
    public void OnImageSelectedError(string message)
    {
        if (message == string.Empty)
        {
            return;
        }

        Debug.Log("OnImageSelectedError: " + message);
        StartCoroutine("ShowImageSelectedError", message);
    }

    public void RotateImage()
    {
        StartCoroutine("RotateSelected");
    }

    /// <summary>
    /// Public so that UI buttons can switch to a scene by its build index.
    /// </summary>
    public void LoadScene(int index)
    {
        SceneManager.LoadScene(index);
    }
}
