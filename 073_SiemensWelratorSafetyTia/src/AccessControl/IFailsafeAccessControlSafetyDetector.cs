/*
 * Decides from a changed-object event whether the changed object is safety relevant.
 */
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal interface IFailsafeAccessControlSafetyDetector
    {
        bool IsSafetyRelevantObject(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs);
    }
}
