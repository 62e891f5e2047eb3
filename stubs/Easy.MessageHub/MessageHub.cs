// Stand-in for the Easy.MessageHub library (not served here): an in-process publish/subscribe hub with
// the members the program calls. Handlers run synchronously on the publishing thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Easy.MessageHub
{
    public sealed class MessageHub
    {
        public static MessageHub Instance { get; } = new MessageHub();

        private readonly object _lock = new object();
        /// <summary>
        /// Replaced, never changed in place, so a delivery can go on over its own copy while a
        /// handler subscribes or unsubscribes.
        /// </summary>
        private List<Subscription> _subscriptions = new List<Subscription>();

        public Guid Subscribe<T>(Action<T> action)
        {
            var subscription = new Subscription(typeof(T), Guid.NewGuid(), message => action((T)message));
            lock (_lock)
            {
                _subscriptions = new List<Subscription>(_subscriptions) { subscription };
            }
            return subscription.Token;
        }

        public void Unsubscribe(Guid token)
        {
            lock (_lock)
            {
                _subscriptions = _subscriptions.Where(s => s.Token != token).ToList();
            }
        }

        public bool IsSubscribed(Guid token)
        {
            return _subscriptions.Any(s => s.Token == token);
        }

        public void Publish<T>(T message)
        {
            foreach (var subscription in _subscriptions)
            {
                // A handler unsubscribed by an earlier one during this delivery gets nothing.
                if (subscription.Type.IsAssignableFrom(typeof(T)) && IsSubscribed(subscription.Token))
                {
                    subscription.Handler(message);
                }
            }
        }

        private sealed class Subscription
        {
            public Subscription(Type type, Guid token, Action<object> handler)
            {
                Type = type;
                Token = token;
                Handler = handler;
            }

            public Type Type { get; }
            public Guid Token { get; }
            public Action<object> Handler { get; }
        }
    }
}
