/*
 * Defines a DefaultText attached property that XAML can place on an element, with static accessors
 * that read and write it through the element's dependency property store.
 */
using System.Windows;
using System.Windows.Controls;

namespace BELBERIA.Presentation.VideoVisit.Resources
{
    public static class TextBoxHelper
    {
        /// <summary>
        /// Registered without metadata, so an element that never sets it reads null.
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.RegisterAttached("DefaultText", typeof(string), typeof(TextBoxHelper));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static string GetDefaultText(FrameworkElement element)
        {
            return (string)element.GetValue(DefaultTextProperty);
        }

        public static void SetDefaultText(FrameworkElement element, string value)
        {
            element.SetValue(DefaultTextProperty, value);
        }
    }
}
