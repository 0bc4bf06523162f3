// Stands in for the host framework's Siemens.Automation.Basics event helpers: raising an event so that
// a handler that throws does not keep the others from being called.
using System;

namespace Siemens.Automation.Basics
{
    public static class EventExtensions
    {
        public static void FireEventSafe(this object sender, EventHandler handler, EventArgs args)
        {
            if (handler == null)
                return;
            foreach (EventHandler single in handler.GetInvocationList())
            {
                try { single(sender, args); }
                catch (Exception e) when (!(e is OutOfMemoryException)) { Console.Error.WriteLine(e); }
            }
        }

        public static void FireEventSafe<T>(this object sender, EventHandler<T> handler, T args)
        {
            if (handler == null)
                return;
            foreach (EventHandler<T> single in handler.GetInvocationList())
            {
                try { single(sender, args); }
                catch (Exception e) when (!(e is OutOfMemoryException)) { Console.Error.WriteLine(e); }
            }
        }
    }
}
