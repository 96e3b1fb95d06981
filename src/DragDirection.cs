/// <summary>
/// The way a puzzle piece may slide. CANNOT_DRAG comes first, so a piece never set cannot be
/// dragged.
/// </summary>
public enum DragDirection
{
    CANNOT_DRAG,
    LEFT,
    RIGHT,
    UP,
    DOWN
}
