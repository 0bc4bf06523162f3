using System;
using Siemens.TechTrace.Editor.Interfaces.TraceService;

namespace Siemens.TechTrace.Editor.Common
{
    /// <summary>
    /// Disposing the blocker ends the blocking use case.
    /// </summary>
    public interface IEventBlocker : IDisposable
    {
        /// <summary>
        /// Register a Plugin instance. It will be called by the framework. Plugins which creates a EventBlocker instance must call this method for each new created use case.
        /// </summary>
        bool RegisterInstance(IEventBlockable blockableInstance);
    }

    public interface IEventBlockable
    {
        /// <summary>
        /// Suppresses sending events while a specific use case is active. 
        /// Will be called by the framework.
        /// </summary>
        /// <param name="eventBlocker">The EventBlocker instance for which all events should be suppressed/delayed</param>
        void SuppressEvents(IEventBlocker eventBlocker);

        /// <summary>
        /// Resumes sending events as normal. 
        /// Will be called by the framework.
        /// </summary>
        /// <param name="eventBlocker">The EventBlocker instance for which all events should be resumed</param>
        void ResumeEvents(IEventBlocker eventBlocker);

        /// <summary>
        /// True while events are suppressed for some blocker.
        /// </summary>
        bool HasSuppressEvents { get; }

        /// <summary>
        /// True while suppressed events are being resumed.
        /// </summary>
        bool IsResumeOnGoing { get; }
    }

}
