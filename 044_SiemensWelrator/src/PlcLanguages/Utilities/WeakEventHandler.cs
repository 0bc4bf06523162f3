/*
 * Weak event-handler wrappers built on the two-argument WeakAction, with the sender typed as
 * object; each converts implicitly to its EventHandler type for use with +=.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class WeakEventHandler<TEventArgs> : WeakAction<object, TEventArgs>
        where TEventArgs : EventArgs
    {
        public WeakEventHandler(Action<object, TEventArgs> handler)
            : base(handler)
        {
        }

        public static implicit operator EventHandler<TEventArgs>(WeakEventHandler<TEventArgs> handler)
        {
            return handler.Invoke;
        }
    }

    public class WeakEventHandler : WeakEventHandler<EventArgs>
    {
        public WeakEventHandler(Action<object, EventArgs> handler)
            : base(handler)
        {
        }

        /// <summary>
        /// This is needed besides the generic conversion, since EventHandler and
        /// EventHandler&lt;EventArgs&gt; are different delegate types.
        /// </summary>
        public static implicit operator EventHandler(WeakEventHandler handler)
        {
            return handler.Invoke;
        }
    }
}
