using System;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Toolbox.ApplicationContext
{
    /// <summary>
    /// Manage context for an application context, i.e a running loop.
    /// In practice the constructor registers the thread as 'contextual' which allows later to retrieve
    /// the <see cref="Current"/> context.
    /// </summary>
    public abstract class ApplicationContext : IDisposable
    {
        /// <summary>
        /// everything is thread local here.  This is very likely to run in the main thread (but this is not mandatory, the code simply
        /// doesn't enforce it)
        /// </summary>
        [ThreadStatic]
        static ApplicationContext s_Current;

        /// <summary>
        /// Gets current context.  If no application context is active, this member is null. 
        /// </summary>
        public static ApplicationContext Current { get { return s_Current; } }

        /// <summary>
        /// Tests whether the context of type <c>T</c> is currently <see cref="Current"/> context.
        /// </summary>
        protected static bool IsRunning<T>() where T : ApplicationContext
        {
            // Because of the as cast, this is also true when Current is a subclass of T.
            return (Current as T) != null;
        }

        /// <summary>
        /// The default constructor of the base class.  It registers the newly created context as current context if it
        /// doesn't exist
        /// </summary>
        protected ApplicationContext()
        {
            // One application context per thread. A second instance of exactly the same type is
            // accepted but not registered, so Current keeps pointing at the first.
            if (s_Current != null)
            {
                if ( s_Current.GetType() == GetType() )
                    return;
                throw new InvalidOperationException(string.Format("It is already an application context {0} active. Cannot register the context {1}", Current, this));
            }
            s_Current = this;
        }

        /// <summary>
        /// Default implemented implementation unregistering the context if required.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the registered instance clears the slot, so disposing an unregistered
                // duplicate leaves Current unchanged.
                if (s_Current == this)
                    s_Current = null;
            }
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Declares the context getting <see cref="Current"/> to <c>null</c> until the context
        /// will be <see cref="IDisposable.Dispose"/>d.
        /// Designed to support sessions model 'load', the IDisposable then implements 'unload'
        /// </summary>
        public static IDisposable TemporarilyReset()
        {
            // The captured context is written back on dispose and overwrites any context
            // registered in the meantime.
            var current = s_Current;
            s_Current = null;
            return OnDispose.Invoke(() => s_Current = current);
        }
    }
}
