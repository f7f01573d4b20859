using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of GUI rectangles shared by all callers. Indices from AddRect stay valid because
/// nothing is ever removed.
/// </summary>
public class ClickAreaRects
{
    /// <summary>
    /// This list stores the rects for the buttons.
    /// </summary>
    static List<Rect> m_rectangles = new List<Rect>();

    /// <summary>
    /// Adds a new rectangle to the list of rectangles of clickable areas.
    /// </summary>
    /// <param name="rect"></param>
    public static int AddRect(Rect rect)
    {
        m_rectangles.Add(rect);

        return m_rectangles.Count - 1;
    }

    /// <summary>
    /// Replaces a rectangle.
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="index"></param>
    public static void Replace(Rect rect, int index)
    {
        m_rectangles[index] = rect;
    }

    /// <summary>
    /// Is click valid (look from rects list) or should you snap to GUI?
    /// </summary>
    /// <returns></returns>
    public static bool IsClickValid()
    {
        // GUI rects use a top-left origin while Input.mousePosition is bottom-left, so y is
        // flipped.
        Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        // Check if coords are inside the result.
        foreach (Rect rectangle in m_rectangles)
        {
            if (rectangle.Contains(mousePos))
            {
                // Invalid.
                return false;
            }
        }

        return true;
    }
}
