/*
 * Moves a puzzle piece along one axis while the pointer is held, clamping its local position to
 * limits set from outside. When the pointer is released, it raises OnPieceDrop with the piece's
 * stored row and column. The pointer handlers take BaseEventData so they can be wired to UI event
 * triggers, and Update does the actual movement each frame.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class DragTransform : MonoBehaviour
{
    /// <summary>
    /// Receives the row and column last given to SetPosition.
    /// </summary>
    public delegate void OnDrop(int row, int column);
    public event OnDrop OnPieceDrop;
    
	private bool dragging;
	private Vector3 lastMousePosition;
	private DragDirection dragDirection;
	private float limitLeft, limitRight, limitTop, limitBottom;

	private int row;
	private int column;

	public void OnMouseEnter (BaseEventData data)
    {
    }

    public void OnMouseExit(BaseEventData data)
    {
    }

    public void OnMouseDown(BaseEventData data)
    {
        lastMousePosition = Input.mousePosition;
        // A press starts dragging only when a direction other than CANNOT_DRAG has been set.
        dragging = dragDirection != DragDirection.CANNOT_DRAG;
    }

    public void OnMouseUp(BaseEventData data)
    {
        dragging = false;

        // Raised on every release, even when no drag took place.
        if (this.OnPieceDrop != null)
        {
            this.OnPieceDrop(row, column);
        }
    }

    public DragDirection GetDragDirection()
    {
        return this.dragDirection;
    }
    
    /// <summary>
    /// Sets the drag direction
    /// </summary>
    /// <param name="dragDirection">Drag Directon Type</param>
    public void SetDragDirection(DragDirection dragDirection)
    {
        this.dragDirection = dragDirection;
    }

    /// <summary>
    /// Sets the limits
    /// </summary>
    /// <param name="limitLeft">Limit left.</param>
    /// <param name="limitRight">Limit right.</param>
    /// <param name="limitTop">Limit top.</param>
    /// <param name="limitBottom">Limit bottom.</param>
	public void SetLimits (float limitLeft, float limitRight, float limitTop, float limitBottom)
	{
		this.limitLeft = limitLeft;
		this.limitRight = limitRight;
		this.limitTop = limitTop;
		this.limitBottom = limitBottom;
    }

    public void SetPosition(int row, int column)
    {
        this.row = row;
        this.column = column;
    }

    /// <summary>
    /// Drag the piece
    /// </summary>
	void Update ()
	{
		if (dragging)
		{
			// lastMousePosition is updated each frame, so only the movement since the previous
			// frame is added. LEFT and RIGHT share one case, as do UP and DOWN; the limits, not
			// the direction, bound the movement both ways.
			float offset = 0;
			switch (dragDirection)
			{
				case DragDirection.LEFT:
				case DragDirection.RIGHT:
					offset = Input.mousePosition.x - lastMousePosition.x;
					lastMousePosition = Input.mousePosition;
					float newX = gameObject.transform.localPosition.x + offset;
					// For example, x of 100 with an offset of 30 and limitRight of 120 gives 130,
					// which is clamped to 120.
					if (newX > limitRight)
                    {
                        newX = limitRight;
                    }
					else if (newX < limitLeft)
                    {
                        newX = limitLeft;
                    }
					gameObject.transform.localPosition = new Vector3 (newX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
					break;
				case DragDirection.UP:
				case DragDirection.DOWN:
					offset = Input.mousePosition.y - lastMousePosition.y;
					lastMousePosition = Input.mousePosition;
					float newY = gameObject.transform.localPosition.y + offset;
					if (newY > limitTop)
                    {
                        newY = limitTop;
                    }
					else if (newY < limitBottom)
                    {
                        newY = limitBottom;
                    }
					gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x, newY, gameObject.transform.localPosition.z);
					break;
			}
		}
	}
}
