using UnityEngine;

/// <summary>
/// Board of the puzzle scene (scene 2). The custom-picture screen hands the puzzle over through
/// these static fields before it loads the scene.
/// </summary>
public class SliderBehaviour : MonoBehaviour
{
    /// <summary>
    /// Pieces on each side of the board.
    /// </summary>
    public static int SplitNr;
    public static bool IsCustomGame;
    public static Texture2D Source;
    public static Rect SourceRect;
}
