using System;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    /// <summary>
    /// Reports the safety relevant changes of one CPU to its access control manager. It starts
    /// suspended; notifications can be suspended and resumed around bulk changes.
    /// </summary>
    public interface IFailsafeAccessControlProviderListener : IDisposable
    {
        event EventHandler<IFailsafeObjectChangedEventArgs> FailsafeObjectsChanged;

        void SuspendNotifications();

        void ResumeNotifications();
    }
}
