using System;
using System.IO;
using com.ralranor.android;
using StbImageWriteSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in holds static state, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, with its storage in a new temporary folder, and opens the
/// custom-picture scene as the example builds it.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected static readonly Color Red = new Color(1, 0, 0);
    protected static readonly Color Green = new Color(0, 1, 0);
    protected static readonly Color Blue = new Color(0, 0, 1);

    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;
    protected CustomSelectionScene scene;

    protected SceneTest()
    {
        Engine.Reset();
        Application.persistentDataPath = this.folder;
    }

    public void Dispose()
    {
        Directory.Delete(this.folder, true);
    }

    /// <summary>
    /// A visit of the screen: the scene before goes, the new one plays until it has settled.
    /// </summary>
    protected void Open()
    {
        Engine.Unload(false);
        this.scene = new CustomSelectionScene();
        Frames();
    }

    /// <summary>
    /// Plays a frame, then frames until no coroutine waits.
    /// </summary>
    protected static void Frames()
    {
        while (Engine.PlayFrame())
        {
        }
    }

    protected static void Seconds(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Engine.Step); i++)
        {
            Engine.PlayFrame();
        }
    }

    /// <summary>
    /// The player picks the file in the phone's gallery: the picker answers, but no frame runs.
    /// </summary>
    protected void Pick(string path)
    {
        CustomActivity.ChosenFile = path;
        this.scene.Screen.SelectImage();
    }

    /// <summary>
    /// Writes a PNG whose colour at (x, y), counted from the top left, is colourAt(x, y).
    /// </summary>
    protected string Picture(int width, int height, Func<int, int, Color> colourAt)
    {
        byte[] data = new byte[width * height * 3];
        for (int i = 0; i < width * height; i++)
        {
            Color colour = colourAt(i % width, i / width);
            data[i * 3] = (byte)(colour.r * 255);
            data[i * 3 + 1] = (byte)(colour.g * 255);
            data[i * 3 + 2] = (byte)(colour.b * 255);
        }
        string path = Path.Combine(this.folder, Guid.NewGuid() + ".png");
        using (FileStream stream = File.Create(path))
        {
            new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlue, stream);
        }
        return path;
    }

    /// <summary>
    /// A 1024x1024 picture, red in its top-left quarter and blue elsewhere.
    /// </summary>
    protected string RedCornerPicture()
    {
        return this.Picture(1024, 1024, (x, y) => x < 512 && y < 512 ? Red : Blue);
    }

    /// <summary>
    /// The colour at (x, y), counted from the bottom left as in Unity, allowing for JPEG.
    /// </summary>
    protected static void AssertColour(Color expected, Texture2D texture, int x, int y)
    {
        Color actual = texture.GetPixel(x, y);
        Assert.True(Math.Abs(actual.r - expected.r) + Math.Abs(actual.g - expected.g) + Math.Abs(actual.b - expected.b) < 0.3f,
            string.Format("({0}, {1}) is {2:0.00} {3:0.00} {4:0.00}", x, y, actual.r, actual.g, actual.b));
    }

    protected Sprite Preview
    {
        get { return this.scene.Find<Image>("SELECTED/img_selected").sprite; }
    }

    protected string Text(string path)
    {
        return this.scene.Find<Text>(path).text;
    }

    protected bool CanStart
    {
        get { return this.scene.Find<Button>("SELECTED/btn_start").interactable; }
    }

    protected string LastPicture
    {
        get { return Path.Combine(this.folder, "last_custom_image.jpg"); }
    }

    protected static Texture2D Load(string path)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(path));
        return texture;
    }
}
