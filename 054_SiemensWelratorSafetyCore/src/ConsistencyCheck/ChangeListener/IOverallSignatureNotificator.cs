/*
 * Declares a disposable notifier that raises an F-program changed event with signature arguments
 * and can suspend and resume its notifications.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal interface IOverallSignatureNotificator : IDisposable
    {
        event EventHandler<FailsafeSignatureEventArgs> FProgramChanged;
        void SuspendNotifications();
        void ResumeNotifications();
    }
}
