using System.Windows;

namespace ClinSchd.Infrastructure.Models {
    /// <summary>
    ///     BindingProxy proxies a binding to an element outside of the visual tree.
    /// </summary>
    /// <remarks>
    ///     This solves the problem of being unable to bind directly to an element that is not in
    ///     the visual tree, e.g. a resource or a context menu.
    /// </remarks>
    public class BindingProxy : Freezable {
        /// <summary>
        /// Freezable requires this override; WPF calls it when cloning or freezing the proxy, so it
        /// must return a new BindingProxy.
        /// </summary>
        protected override Freezable CreateInstanceCore() => new BindingProxy();

        #region Data DependencyProperty

        /// <summary>
        /// Being a Freezable lets the proxy inherit the DataContext when placed in resources, so
        /// bindings on Data resolve even outside the visual tree.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        #endregion
    }
}
