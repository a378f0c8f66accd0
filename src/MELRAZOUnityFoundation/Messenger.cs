/*
 * Maps each message name to one multicast delegate, with every change to the map made under a
 * lock. Publish only reads the delegate under the lock and calls it after releasing it, so a
 * listener may subscribe or unsubscribe while running; delegates are immutable, so such changes
 * apply from the next Publish. A throwing listener stops those after it.
 */
using System;
using System.Collections.Generic;

namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// 消息中心: Publish calls every listener of the message, in the order they subscribed.
    /// </summary>
    public static class Messenger
    {
        static readonly Dictionary<string, Action> _Listeners = new Dictionary<string, Action>();

        public static void Subscribe(string message, Action listener)
        {
            lock (_Listeners)
            {
                _Listeners.TryGetValue(message, out Action current);
                _Listeners[message] = current + listener;
            }
        }

        public static void Unsubscribe(string message, Action listener)
        {
            lock (_Listeners)
            {
                if (_Listeners.TryGetValue(message, out Action current))
                {
                    current -= listener;
                    // Removal drops the last occurrence of that listener; once none is left the
                    // name goes, and Publish then calls nothing.
                    if (current == null) _Listeners.Remove(message);
                    else _Listeners[message] = current;
                }
            }
        }

        public static void Publish(string message)
        {
            Action listeners;
            lock (_Listeners)
            {
                _Listeners.TryGetValue(message, out listeners);
            }
            if (listeners != null) listeners();
        }
    }
}
