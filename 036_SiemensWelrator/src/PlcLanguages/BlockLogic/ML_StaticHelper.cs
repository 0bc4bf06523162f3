/*
 * Holds two immutable event argument types. One carries a controller target and a notification
 * flag for project profile changes; the other carries the current project version. Both
 * constructors store their values as given, with no null checks.
 */
using System;

using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed class ProjectProfileChangedEventArgs : EventArgs
    {
        public ICoreObject ControllerTarget { get; }

        public bool DoNotification { get; }

        public ProjectProfileChangedEventArgs(ICoreObject controllerTarget, bool doNotification)
        {
            ControllerTarget = controllerTarget;
            DoNotification = doNotification;
        }
    }

    public sealed class LcsProjectVersionChangedEventArgs : EventArgs
    {
        public Version CurrentProjectVersion { get; }

        public LcsProjectVersionChangedEventArgs(Version currentProjectVersion)
        {
            CurrentProjectVersion = currentProjectVersion;
        }
    }
}
