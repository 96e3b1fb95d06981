// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable)
// and for the game's Android activity behind it. There is no Java here: a Java class is the class
// of the same full name in this assembly, and Call runs its method.
using System;
using System.IO;
using UnityEngine;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
            this.GetType().GetMethod(methodName).Invoke(this, args);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly Type type;

        public AndroidJavaClass(string className)
        {
            this.type = typeof(AndroidJavaClass).Assembly.GetType(className, true);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)this.type.GetField(fieldName).GetValue(null);
        }
    }
}

namespace com.ralranor.android
{
    /// <summary>
    /// Plays the game's activity and the phone's gallery picker, answering as the activity does,
    /// by a message to the Canvas object.
    /// </summary>
    public class CustomActivity : AndroidJavaObject
    {
        public static CustomActivity myActivity = new CustomActivity();

        /// <summary>
        /// The file the player picks next; null or empty when the player backs out.
        /// </summary>
        public static string ChosenFile;

        public void runOnUiThread(AndroidJavaRunnable runnable)
        {
            runnable();
        }

        public void PickImage()
        {
            if (string.IsNullOrEmpty(ChosenFile))
            {
                UnitySendMessage("OnImageSelected", string.Empty);
                return;
            }
            try
            {
                File.OpenRead(ChosenFile).Dispose();
            }
            catch (Exception e)
            {
                UnitySendMessage("OnImageSelectedError", e.Message);
                return;
            }
            UnitySendMessage("OnImageSelected", ChosenFile);
        }

        private static void UnitySendMessage(string methodName, string message)
        {
            GameObject.Find("Canvas").SendMessage(methodName, message);
        }
    }
}
