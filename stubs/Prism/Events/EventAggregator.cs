// Stand-in for the Prism v2 (CompositeWPF) event aggregator: IEventAggregator, EventAggregator,
// EventBase and SubscriptionToken. The project's own code, written from the callers: modules ask
// the aggregator for an event type and get the one shared instance of it, from any thread.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>Hands out the single shared instance of each event type.</summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Keeps one instance per event type, created on first request. Thread-safe.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly object _sync = new object();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_sync)
            {
                if (!_events.TryGetValue(typeof(TEventType), out EventBase existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>Base of every event the aggregator hands out.</summary>
    public abstract class EventBase
    {
        /// <summary>Guards the subscriber list of the event.</summary>
        protected object SyncRoot { get; } = new object();
    }

    /// <summary>Identifies one subscription; returned by Subscribe.</summary>
    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _id = Guid.NewGuid();

        public bool Equals(SubscriptionToken other) => other != null && other._id == _id;

        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

        public override int GetHashCode() => _id.GetHashCode();
    }
}
