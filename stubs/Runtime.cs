// Stand-in for Unity's Application, PlayerPrefs, Resources and Debug: the device's storage,
// language, assets and log, taken from this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SlidingPuzzle");

        /// <summary>
        /// A folder of this machine's local application data, created when missing. The host and
        /// the tests may point it elsewhere; PlayerPrefs are then read from the new folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set
            {
                dataPath = value;
                PlayerPrefs.values = null;
            }
        }

        /// <summary>
        /// The language of the system's UI culture, Unknown when it has none.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string name = new CultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName;
                SystemLanguage language;
                return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
            }
        }
    }

    /// <summary>
    /// Held in memory; Save writes them to a file in persistentDataPath, read back at the next start.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/path.png beside the program as a sprite named after the file; null when
        /// it is missing.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            Texture2D texture = new Texture2D(1, 1);
            if (!File.Exists(file) || !texture.LoadImage(File.ReadAllBytes(file)))
            {
                return null;
            }
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = Path.GetFileName(path);
            return sprite as T;
        }

        /// <summary>
        /// Nothing to free here: the garbage collector does it.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
