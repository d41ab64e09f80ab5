// Stand-in for the Prism v2 (CompositeWPF) CompositePresentationEvent<TPayload> and ThreadOption.
// The project's own code, written from the callers: subscribers register an action with a thread
// option, optionally held weakly and optionally filtered; Publish delivers the payload to every
// live subscriber whose filter accepts it, on the thread the option names.
//
// No WPF type is named outside UiDispatch.TryPost, so the event works in processes that have no
// WPF runtime (tests on Linux): there, and wherever no WPF Application is running, UIThread
// subscribers run on the publisher thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    /// <summary>Where a subscriber's action runs.</summary>
    public enum ThreadOption
    {
        /// <summary>On the thread that calls Publish.</summary>
        PublisherThread,
        /// <summary>Queued to the WPF application's dispatcher (publisher thread when there is none).</summary>
        UIThread,
        /// <summary>On a thread-pool thread.</summary>
        BackgroundThread
    }

    /// <summary>
    /// An event with a payload of type TPayload. Subscriptions made with
    /// keepSubscriberReferenceAlive=false do not keep the subscriber alive: once it is collected,
    /// the subscription is dropped.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var subscription = new Subscription(
                new DelegateReference(action, keepSubscriberReferenceAlive),
                filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                threadOption);

            lock (SyncRoot)
                _subscriptions.Add(subscription);
            return subscription.Token;
        }

        /// <summary>Removes the first subscription made with this action (same target and method).</summary>
        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (SyncRoot)
            {
                int index = _subscriptions.FindIndex(s => s.Action.Matches(subscriber));
                if (index >= 0)
                    _subscriptions.RemoveAt(index);
            }
        }

        /// <summary>True when a live subscription was made with this action.</summary>
        public bool Contains(Action<TPayload> subscriber)
        {
            lock (SyncRoot)
                return _subscriptions.Exists(s => s.Action.Matches(subscriber));
        }

        /// <summary>
        /// Delivers the payload to every live subscriber whose filter accepts it. Subscribers whose
        /// target has been collected are dropped.
        /// </summary>
        public void Publish(TPayload payload)
        {
            List<Subscription> current;
            lock (SyncRoot)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                current = new List<Subscription>(_subscriptions);
            }

            foreach (Subscription subscription in current)
            {
                Action<TPayload> action = (Action<TPayload>)subscription.Action.Target;
                if (action == null)
                    continue;

                if (subscription.Filter != null)
                {
                    Predicate<TPayload> filter = (Predicate<TPayload>)subscription.Filter.Target;
                    if (filter == null || !filter(payload))
                        continue;
                }

                switch (subscription.ThreadOption)
                {
                    case ThreadOption.BackgroundThread:
                        ThreadPool.QueueUserWorkItem(_ => action(payload));
                        break;
                    case ThreadOption.UIThread:
                        if (!UiDispatch.Post(() => action(payload)))
                            action(payload);
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }

        private sealed class Subscription
        {
            public Subscription(DelegateReference action, DelegateReference filter, ThreadOption threadOption)
            {
                Action = action;
                Filter = filter;
                ThreadOption = threadOption;
            }

            public DelegateReference Action { get; }
            public DelegateReference Filter { get; }
            public ThreadOption ThreadOption { get; }
            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public bool IsAlive => Action.IsAlive && (Filter == null || Filter.IsAlive);
        }
    }

    /// <summary>
    /// Holds a delegate either strongly or weakly. A weak reference keeps only a WeakReference to
    /// the delegate's target and its MethodInfo, and rebuilds the delegate on demand; a delegate
    /// to a static method has no target and is always alive.
    /// </summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate _strong;
        private readonly WeakReference _weakTarget;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate target, bool keepAlive)
        {
            if (keepAlive || target.Target == null)
            {
                _strong = target;
            }
            else
            {
                _weakTarget = new WeakReference(target.Target);
                _method = target.Method;
                _delegateType = target.GetType();
            }
        }

        public bool IsAlive => _strong != null || _weakTarget.IsAlive;

        /// <summary>The delegate, or null when its target has been collected.</summary>
        public Delegate Target
        {
            get
            {
                if (_strong != null)
                    return _strong;
                object target = _weakTarget.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }

        /// <summary>True when this reference stands for the same target and method as the delegate.</summary>
        public bool Matches(Delegate other)
        {
            if (other == null)
                return false;
            if (_strong != null)
                return _strong.Equals(other);
            object target = _weakTarget.Target;
            return target != null && ReferenceEquals(target, other.Target) && _method.Equals(other.Method);
        }
    }

    /// <summary>
    /// Posts work to the running WPF application's dispatcher. Kept apart so that the WPF
    /// assemblies are only loaded when a UIThread subscriber is published to; where they cannot
    /// be loaded, Post reports false and remembers that.
    /// </summary>
    internal static class UiDispatch
    {
        private static volatile bool _wpfMissing;

        public static bool Post(Action work)
        {
            if (_wpfMissing)
                return false;
            try
            {
                return TryPost(work);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is FileLoadException || ex is TypeLoadException)
            {
                _wpfMissing = true;
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool TryPost(Action work)
        {
            System.Windows.Application application = System.Windows.Application.Current;
            if (application == null)
                return false;
            application.Dispatcher.BeginInvoke(work);
            return true;
        }
    }
}
