/*
 * Identity services for library blocks. An FBlockIdentity is produced, or additional information
 * is set, from a core object plus an IECPL info facade. A version GUID can also be classified as a
 * communication block or a PROFIBUS communication block.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces
{
    internal interface ILibraryBlockIdentityProvider
    {
        FBlockIdentity ProvideIdentity(
            ICoreObject block,
            IIecplInfoPublicFacade iecplInfoFacade);

        bool IsCommunicationBlock(Guid versionGuid);
        bool IsProfibusCommunicationBlock(Guid versionGuid);
        void SetAdditionalInformation(ICoreObject block, IIecplInfoPublicFacade iecplInfoFacade);
    }
}
