/*
 * Contract for synchronizing the cover blocks of all communications, or of one communication while
 * keeping its cover code block locked.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
    internal interface ISynchronizer
    {
        void Synchronize(bool synchronizeOnlyWhenUdtIsFCommunicationCompliant);
        void SynchronizeAndEnsureLockedKhp(IFCommunication fCommunication);
    }
}
