using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Toolbox.DotNet.Event
{
    /// <summary>
    /// Raises an event handler by handler, so that one failing handler does not keep the others from being called.
    /// </summary>
    public static class RaiseEvents
    {
        /// <summary>
        /// Calls each handler with the sender and the arguments; the exceptions the handlers throw are thrown
        /// together afterwards, as one <see cref="AggregateException"/>.
        /// </summary>
        public static void RaiseEventsAndAggregateExceptions<TEventArgs>(IEnumerable<EventHandler<TEventArgs>> handlers, object sender, TEventArgs eventArgs)
        {
            if (handlers == null)
            {
                throw new ArgumentNullException(nameof(handlers));
            }

            List<Exception> exceptions = null;
            foreach (EventHandler<TEventArgs> handler in handlers)
            {
                try
                {
                    handler(sender, eventArgs);
                }
                catch (Exception e)
                {
                    (exceptions ?? (exceptions = new List<Exception>())).Add(e);
                }
            }

            if (exceptions != null)
            {
                throw new AggregateException(exceptions);
            }
        }
    }
}
