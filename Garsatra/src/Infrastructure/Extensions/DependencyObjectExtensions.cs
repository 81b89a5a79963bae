/*
 * Walks WPF element trees upward from a starting node, using the visual tree in one pair of
 * methods and the logical tree in the other. The root finders keep following parents until none is
 * left and return the last node reached. The parent finders return the nearest ancestor of type T.
 */
using System.Windows;
using System.Windows.Media;

namespace Garsatra.Infrastructure.Extensions;

internal static class DependencyObjectExtensions
{
    /// <summary>
    /// If obj has no visual parent, obj itself is returned. obj is not null-checked here.
    /// </summary>
    public static DependencyObject FindVisualRoot(this DependencyObject obj)
    {
        while (true)
        {
            var parent = VisualTreeHelper.GetParent(obj);
            if (parent == null)
                return obj;

            obj = parent;
        }
    }

    public static DependencyObject FindLogicalRoot(this DependencyObject obj)
    {
        while (true)
        {
            var parent = LogicalTreeHelper.GetParent(obj);
            if (parent == null)
                return obj;

            obj = parent;
        }
    }

    /// <summary>
    /// obj itself is never tested against T, because the search starts at its parent. A T node
    /// therefore finds its nearest T ancestor, not itself. The result is null once the root is
    /// passed without a match.
    /// </summary>
    public static T? FindVisualParent<T>(this DependencyObject obj) where T : DependencyObject
    {
        if (obj == null)
            return null;

        var current = obj;
        do
        {
            current = VisualTreeHelper.GetParent(current);
        } while (current != null && current is not T);
        
        return current as T;
    }
    
    /// <summary>
    /// Same rules as FindVisualParent, applied to the logical tree.
    /// </summary>
    public static T? FindLogicalParent<T>(this DependencyObject obj) where T : DependencyObject
    {
        if (obj == null)
            return null;

        var current = obj;
        do
        {
            current = LogicalTreeHelper.GetParent(current);
        } while (current != null && current is not T);
        
        return current as T;
    }
}
