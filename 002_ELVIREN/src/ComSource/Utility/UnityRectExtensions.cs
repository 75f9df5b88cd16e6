using UnityEngine;

/// Little helper class that extends the unity rect class with some usefull methods.
public static class UnityRectExtensions
{
    /// Check if this rect fully contains (horizontally and vertically) a given rect.
    /// Attention: check this documentation because a possible bug in unity. see link below.
    /// http://forum.unity3d.com/threads/rectcontains-yawn.131703/
    /// also remember that the thing that is checked (parameter other) is assumed to be relative to the world.
    public static bool Contains(this Rect rect, Rect other)
    {
        // Edges are inclusive, so a rect contains an equal rect. Both rects must use the same
        // coordinate space.
        return rect.xMin <= other.xMin && rect.xMax >= other.xMax &&
                rect.yMin <= other.yMin && rect.yMax >= other.yMax;
    }

    /// Create a copy of the rect that is moved bei a given pixel value.        
    public static Rect MoveCopy(this Rect rect, Vector2 delta)
    {
        // Only position changes and size is kept. Rect is a struct, so the original is left
        // unchanged.
        return new Rect(rect.x + delta.x, rect.y + delta.y, rect.width, rect.height);
    }
}
