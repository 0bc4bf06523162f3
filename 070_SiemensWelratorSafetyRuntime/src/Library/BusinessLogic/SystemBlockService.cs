/*
 * Serves system and CPU communication blocks from the factory's blocks provider and answers
 * communication-block identity questions through its block identity provider.
 */
using System;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  internal class SystemBlockService : FailsafeLibraryElementServiceBase, ISystemBlocksService
  {
    internal SystemBlockService(IFailsafeLibraryBlFactory failsafeLibraryBlFactory) : base(failsafeLibraryBlFactory)
    {
    }

    public IFObject GetSystemBlock(SystemBlockInformation systemBlockInformation)
    {
      return FailsafeLibraryBlFactory.BlocksProvider.GetBlock(systemBlockInformation);
    }

    public IFBlock GetCpuCommunicationBlock(CpuCommunicationBlockInformation communicationBlockInformation)
    {
      // The as-cast returns null when the provided object is not an IFBlock.
      return FailsafeLibraryBlFactory.BlocksProvider.GetBlock(communicationBlockInformation) as IFBlock;
    }

    public bool IsCommunicationBlock(Guid versionGuid)
    {
      // Returns false when the factory has no block identity provider, and the Profibus check
      // below does the same.
      return FailsafeLibraryBlFactory.BlockIdentityProvider?.IsCommunicationBlock(versionGuid) ?? false;
    }

    public bool IsProfibusCommunicationBlock(Guid versionGuid)
    {
      return FailsafeLibraryBlFactory.BlockIdentityProvider?.IsProfibusCommunicationBlock(versionGuid) ?? false;
    }
  }
}
