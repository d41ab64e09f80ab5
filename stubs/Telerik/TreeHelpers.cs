// Stand-in for Telerik's ChildrenOfType/ParentOfType extension methods. The project's own code,
// written from the callers: ChildrenOfType walks the visual tree below an element and returns every
// descendant of the type; ParentOfType walks up and returns the nearest ancestor of the type.
// Walking up follows the visual parent and, where there is none (popup content, content
// elements), the logical parent, so content shown in a Popup finds the Popup and what holds it.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Telerik.Windows.Controls
{
    public static class ChildrenOfTypeExtensions
    {
        /// <summary>Every visual descendant of the element that is a T, depth first, in visual order.</summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            var found = new List<T>();
            if (element != null)
                Collect(element, found);
            return found;
        }

        /// <summary>The nearest ancestor of the element that is a T, or null.</summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (DependencyObject parent = GetParent(element); parent != null; parent = GetParent(parent))
                if (parent is T match)
                    return match;
            return null;
        }

        private static void Collect<T>(DependencyObject element, List<T> found) where T : DependencyObject
        {
            if (!(element is Visual || element is Visual3D))
                return;
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is T match)
                    found.Add(match);
                Collect(child, found);
            }
        }

        internal static DependencyObject GetParent(DependencyObject element)
        {
            if (element == null)
                return null;
            if (element is Visual || element is Visual3D)
                return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            if (element is ContentElement content)
                return ContentOperations.GetParent(content) ?? LogicalTreeHelper.GetParent(element);
            return LogicalTreeHelper.GetParent(element);
        }
    }
}
