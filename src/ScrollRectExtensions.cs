using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extension methods that jump a ScrollRect to an edge by setting normalizedPosition, where x runs
/// from 0 at left to 1 at right and y from 0 at bottom to 1 at top; each call sets both axes at
/// once.
/// </summary>
public static class ScrollRectExtensions
{
    public static void ScrollToTop(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 1);
    }

    public static void ScrollToBottom(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 0);
    }

    public static void ScrollToLeft(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 0);
    }

    public static void ScrollToRight(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(1, 0);
    }
}
