/*
 * Keeps one instance alive across scenes, holding English, Spanish and French string tables under
 * the same keys and returning text for the current language. The language is restored from
 * PlayerPrefs or, on first run, taken from the device language. Each later change is saved and
 * announced through OnLanguageChanged. Screens call GetText or TranslateTextElement to fill their
 * labels and subscribe to the event to refresh them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class I18NManager : MonoBehaviour
{
    private static I18NManager instance = null;

    /// <summary>
    /// Each table should hold every key. A key missing from one table makes GetText return an empty
    /// string in that language.
    /// </summary>
    private Dictionary<string, string> englishDictionary;
    private Dictionary<string, string> spanishDictionary;
    private Dictionary<string, string> frenchDictionary;
    /// <summary>
    /// Starts as English, which matters for the setter's change check during Initialize.
    /// </summary>
    private SystemLanguage currentLanguage = SystemLanguage.English;

    public SystemLanguage CurrentLanguage
    {
        get
        {
            return this.currentLanguage;
        }
        // Only a real change is saved and announced. Because the field starts as English, an
        // English first run neither writes PlayerPrefs nor raises the event, while Spanish or
        // French is saved at once.
        set
        {
            if (!this.currentLanguage.Equals(value))
            {
                this.currentLanguage = value;
                PlayerPrefs.SetInt("CurrentLanguage", (int)value);

                if (this.OnLanguageChanged != null)
                {
                    // Handlers run synchronously on the caller's thread and receive null event
                    // args.
                    this.OnLanguageChanged(this, null);
                }
            }
        }
    }

    /// <summary>
    /// Null until the first manager's Awake has run, so callers in other Awake methods depend on
    /// that order.
    /// </summary>
    public static I18NManager Instance
    {
        get
        {
            return instance;
        }
    }

    public event EventHandler<EventArgs> OnLanguageChanged;

    void Awake()
    {
        // A second copy, for example one in a reloaded scene, destroys its own object so the first
        // instance stays the only one.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        // Initialize runs before instance is set, while it is still null. The event raised there
        // has no subscribers yet on a new object.
        this.Initialize();
        instance = this;
        // Keeps the manager and its tables alive through scene loads, so screens can reach it
        // through Instance.
        DontDestroyOnLoad(this.gameObject);
    }

    private void Initialize()
    {
        // int.MinValue marks a language that was never saved. Any stored number is cast back to a
        // SystemLanguage.
        int lang = PlayerPrefs.GetInt("CurrentLanguage", int.MinValue);

        if (lang == int.MinValue)
        {
            // Only Spanish and French device languages are kept; any other falls back to English.
            if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                this.CurrentLanguage = SystemLanguage.Spanish;
            }
            else if (Application.systemLanguage == SystemLanguage.French)
            {
                this.CurrentLanguage = SystemLanguage.French;
            }
            else
            {
                this.CurrentLanguage = SystemLanguage.English;
            }
        }
        else
        {
            // A stored value for another language is accepted, but GetText then reads the English
            // table.
            this.CurrentLanguage = (SystemLanguage)lang;
        }

        // Dictionary.Add throws on a duplicate key, so each key may be added only once per table.
        // Each key below is added to all three tables in turn.
        this.englishDictionary = new Dictionary<string, string>();
        this.spanishDictionary = new Dictionary<string, string>();
        this.frenchDictionary = new Dictionary<string, string>();

        // BUTTON STRINGS
        this.englishDictionary.Add("StartButton", "Start Game");
        this.spanishDictionary.Add("StartButton", "Empezar");
        this.frenchDictionary.Add("StartButton", "Commencer");
        
		this.englishDictionary.Add("SelectButton", "Select Image");
		this.spanishDictionary.Add("SelectButton", "Seleccionar");
		this.frenchDictionary.Add("SelectButton", "Choisir");

		this.englishDictionary.Add("SaveButton", "Save");
		this.spanishDictionary.Add("SaveButton", "Guardar");
        this.frenchDictionary.Add("SaveButton", "Sauver");
        
		this.englishDictionary.Add("CancelButton", "Cancel");
		this.spanishDictionary.Add("CancelButton", "Cancelar");
		this.frenchDictionary.Add("CancelButton", "Annuler");
        
		this.englishDictionary.Add("CloseButton", "Close");
		this.spanishDictionary.Add("CloseButton", "Cerrar");
		this.frenchDictionary.Add("CloseButton", "Fermer");
        
		this.englishDictionary.Add("YesButton", "Yes");
		this.spanishDictionary.Add("YesButton", "Sí");
		this.frenchDictionary.Add("YesButton", "Oui");
        
		this.englishDictionary.Add("NoButton", "No");
		this.spanishDictionary.Add("NoButton", "No");
		this.frenchDictionary.Add("NoButton", "Non");

		this.englishDictionary.Add("ContinueButton", "Continue");
		this.spanishDictionary.Add("ContinueButton", "Continuar");
		this.frenchDictionary.Add("ContinueButton", "Continuer");
        
		this.englishDictionary.Add("MainMenuButton", "Main Menu");
		this.spanishDictionary.Add("MainMenuButton", "Inicio");
		this.frenchDictionary.Add("MainMenuButton", "Accueil");

        // EXIT GAME STRING
		this.englishDictionary.Add("ExitGameTitle", "Exit Game");
		this.spanishDictionary.Add("ExitGameTitle", "Salir del Juego");
		this.frenchDictionary.Add("ExitGameTitle", "Quitter le Jeu");
        
		this.englishDictionary.Add("ExitGameText", "Are you sure you want to quit the game?");
		this.spanishDictionary.Add("ExitGameText", "¿Seguro que deseas salir del juego?");
		this.frenchDictionary.Add("ExitGameText", "Voulez-vous quitter le jeu?");

        // LOADING PANEL STRINGS
		this.englishDictionary.Add("LoadingTitle", "Loading...");
		this.spanishDictionary.Add("LoadingTitle", "Cargando...");
		this.frenchDictionary.Add("LoadingTitle", "Chargement...");
        
		this.englishDictionary.Add("LoadingText", "Loading game. Please wait...");
		this.spanishDictionary.Add("LoadingText", "Cargando el juego. Por favor espere...");
		this.frenchDictionary.Add("LoadingText", "Chargement du jeu. Veuillez patienter...");
        
		this.englishDictionary.Add("LoadingLastCustomImage", "Loading last custom image...");
		this.spanishDictionary.Add("LoadingLastCustomImage", "Cargando la última imagen seleccionada...");
		this.frenchDictionary.Add("LoadingLastCustomImage", "Chargement de la dernière image personnalisée...");

		this.englishDictionary.Add("LoadingSelectedImage", "Loading selected image...");
		this.spanishDictionary.Add("LoadingSelectedImage", "Cargando la imagen seleccionada...");
        this.frenchDictionary.Add("LoadingSelectedImage", "Chargement de l'image personnalisée...");

		this.englishDictionary.Add("CreatingTexture", "Creating new texture...");
		this.spanishDictionary.Add("CreatingTexture", "Creando la nueva textura...");
        this.frenchDictionary.Add("CreatingTexture", "Création de la nouvelle texture...");

		this.englishDictionary.Add("ScalingTexture", "Scaling texture...");
		this.spanishDictionary.Add("ScalingTexture", "Ajustando el tamaño de la textura...");
        this.frenchDictionary.Add("ScalingTexture", "Réglage de la taille de la texture...");

		this.englishDictionary.Add("CroppingTexture", "Cropping texture...");
		this.spanishDictionary.Add("CroppingTexture", "Recortando la textura...");
        this.frenchDictionary.Add("CroppingTexture", "Recadrage de la texture...");

		this.englishDictionary.Add("CreateSprite", "Creating new sprite...");
		this.spanishDictionary.Add("CreateSprite", "Creación de un nuevo sprite...");
        this.frenchDictionary.Add("CreateSprite", "Création d'un nouveau sprite...");

        this.englishDictionary.Add("RotatingTexture", "Rotating texture...");
        this.spanishDictionary.Add("RotatingTexture", "Girando la textura...");
        this.frenchDictionary.Add("RotatingTexture", "Rotation de la texture...");

        // Shown by the custom-image loader when either side of the picked image is under 1024
        // pixels.
        this.englishDictionary.Add("ImageSizeError", "The image must be bigger than 1024x1024...");
        this.spanishDictionary.Add("ImageSizeError", "La imagen debe tener un tamaño mayor que 1024x1024...");
        this.frenchDictionary.Add("ImageSizeError", "L'image doit être plus grande que 1024x1024...");

        // SETTINGS PANEL STRINGS
		this.englishDictionary.Add("SettingsTitle", "Settings");
		this.spanishDictionary.Add("SettingsTitle", "Configuración");
		this.frenchDictionary.Add("SettingsTitle", "Paramètres");
        
		this.englishDictionary.Add("SettingsLanguage", "Language:");
		this.spanishDictionary.Add("SettingsLanguage", "Idioma:");
		this.frenchDictionary.Add("SettingsLanguage", "Langue:");

		this.englishDictionary.Add("SettingsLanguageEnglish", "English");
		this.spanishDictionary.Add("SettingsLanguageEnglish", "Inglés");
		this.frenchDictionary.Add("SettingsLanguageEnglish", "Anglais");
        
		this.englishDictionary.Add("SettingsLanguageSpanish", "Spanish");
		this.spanishDictionary.Add("SettingsLanguageSpanish", "Español");
		this.frenchDictionary.Add("SettingsLanguageSpanish", "Espagnol");
        
		this.englishDictionary.Add("SettingsLanguageFrench", "French");
		this.spanishDictionary.Add("SettingsLanguageFrench", "Francés");
		this.frenchDictionary.Add("SettingsLanguageFrench", "Français");

		this.englishDictionary.Add("SettingsMusic", "Music:");
		this.spanishDictionary.Add("SettingsMusic", "Música:");
		this.frenchDictionary.Add("SettingsMusic", "Musique:");
        
		this.englishDictionary.Add("SettingsSoundEffects", "Sound Effects:");
		this.spanishDictionary.Add("SettingsSoundEffects", "Sonidos:");
		this.frenchDictionary.Add("SettingsSoundEffects", "Effets sonores:");

		this.englishDictionary.Add("SettingsNumbers", "Show Numbers:");
		this.spanishDictionary.Add("SettingsNumbers", "Mostrar Números:");
        this.frenchDictionary.Add("SettingsNumbers", "Afficher Numéros:");

        // HIGHSCORE PANEL STRINGS
        this.englishDictionary.Add("HighscoresTitle", "Highscores");
        this.spanishDictionary.Add("HighscoresTitle", "Mejores Puntuaciones");
        this.frenchDictionary.Add("HighscoresTitle", "Meilleurs Scores");

        // FINISH PANEL STRINGS
		this.englishDictionary.Add("FinishGameRecord", "Record");
		this.spanishDictionary.Add("FinishGameRecord", "Récord");
		this.frenchDictionary.Add("FinishGameRecord", "Record");
        
		this.englishDictionary.Add("FinishGameScore", "Score");
		this.spanishDictionary.Add("FinishGameScore", "Puntuación");
		this.frenchDictionary.Add("FinishGameScore", "Score");
        
		this.englishDictionary.Add("FinishGameTitle", "Congratulations!");
		this.spanishDictionary.Add("FinishGameTitle", "¡Enhorabuena!");
		this.frenchDictionary.Add("FinishGameTitle", "Félicitations !");

        // SLIDING PUZZLE STRINGS
		this.englishDictionary.Add("GameTitle", "Sliding Puzzle");
		this.spanishDictionary.Add("GameTitle", "Puzle Deslizante");
        this.frenchDictionary.Add("GameTitle", "Jeu de Pousse-Pousse");
        
		this.englishDictionary.Add("GalleryPuzzle", "Gallery images");
		this.spanishDictionary.Add("GalleryPuzzle", "Galería de imágenes");
		this.frenchDictionary.Add("GalleryPuzzle", "Galerie d'images");
        
		this.englishDictionary.Add("CustomPuzzle", "Custom images");
		this.spanishDictionary.Add("CustomPuzzle", "Imágenes personalizadas");
        this.frenchDictionary.Add("CustomPuzzle", "Images personnalisées");
        
		// These labels match the grid sizes 3, 4 and 5 that the custom screen derives from the
		// saved level.
		this.englishDictionary.Add("LevelEasy", "Easy (3x3)");
		this.spanishDictionary.Add("LevelEasy", "Fácil (3x3)");
        this.frenchDictionary.Add("LevelEasy", "Facile (3x3)");
        
		this.englishDictionary.Add("LevelNormal", "Normal (4x4)");
		this.spanishDictionary.Add("LevelNormal", "Normal (4x4)");
        this.frenchDictionary.Add("LevelNormal", "Normal (4x4)");
        
		this.englishDictionary.Add("LevelHard", "Hard (5x5)");
		this.spanishDictionary.Add("LevelHard", "Difícil (5x5)");
        this.frenchDictionary.Add("LevelHard", "Difficile (5x5)");

        this.englishDictionary.Add("TapText", "Tap the screen to continue");
        this.spanishDictionary.Add("TapText", "Golpea la pantalla para continuar");
        this.frenchDictionary.Add("TapText", "Tapez l'écran pour continuer");
    }

    public string GetText(string key)
    {
        // The first assignment is replaced by the switch. Any language other than Spanish or
        // French reads the English table.
        Dictionary<string, string> dictionary = this.englishDictionary;

        switch (this.CurrentLanguage)
        {
            case SystemLanguage.Spanish:
                dictionary = this.spanishDictionary;
                break;
            case SystemLanguage.French:
                dictionary = this.frenchDictionary;
                break;
            default:
                dictionary = this.englishDictionary;
                break;
        }

        // A missing key yields an empty string rather than the key itself, so a mistyped key shows
        // as a blank label.
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }

        return string.Empty;
    }

	/// <summary>
	/// With a parent, the path is searched below that object. Without one, it is searched from the
	/// manager's own transform, where a path starting with "/" is resolved from the hierarchy root,
	/// as the custom screen's "/Canvas/..." paths are. A path that matches nothing makes Find
	/// return null and the call throw.
	/// </summary>
	public void TranslateTextElement(string elementPath, string translateKey, GameObject parent = null)
	{
        if (parent != null)
        {
            parent.transform.FindChild(elementPath).GetComponent<Text>().text = this.GetText(translateKey);
        }
        else
        {
            this.transform.Find(elementPath).GetComponent<Text>().text = this.GetText(translateKey);
        }
	}

	/// <summary>
	/// For callers that already hold the Text component.
	/// </summary>
	public void TranslateTextElement(Text text, string translateKey)
	{
		text.text = this.GetText(translateKey);
	}
}
