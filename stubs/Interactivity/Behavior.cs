// Stand-in for System.Windows.Interactivity.Behavior<T> (Blend SDK). The project's own code,
// written from the callers: a behavior is attached to one object, is told when it is attached and
// when it is about to be detached, and exposes the object it is attached to.
using System;
using System.Windows;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A piece of behaviour that can be attached to one DependencyObject of type T at a time.
    /// Subclasses hook the object in OnAttached and unhook it in OnDetaching.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        /// <summary>The object this behavior is attached to, or null when detached.</summary>
        protected T AssociatedObject { get; private set; }

        /// <summary>
        /// Attaches to the given object. Attaching again to the same object does nothing; attaching
        /// to a second object, or to one that is not a T, throws.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
                return;
            if (AssociatedObject != null)
                throw new InvalidOperationException("The behavior is already attached to another object.");
            if (dependencyObject == null)
                throw new ArgumentNullException(nameof(dependencyObject));
            if (!(dependencyObject is T target))
                throw new InvalidOperationException("The behavior can only be attached to a " + typeof(T).Name + ".");

            AssociatedObject = target;
            OnAttached();
        }

        /// <summary>Detaches from the current object, if any.</summary>
        public void Detach()
        {
            if (AssociatedObject == null)
                return;
            OnDetaching();
            AssociatedObject = null;
        }

        /// <summary>Called after AssociatedObject has been set.</summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>Called while AssociatedObject is still set, just before it is cleared.</summary>
        protected virtual void OnDetaching()
        {
        }
    }
}
