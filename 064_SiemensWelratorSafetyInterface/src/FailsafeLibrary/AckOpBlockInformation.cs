/*
 * Records the CPU, block number and library know-how for an acknowledgement block. The constructor
 * looks up the version GUID of the F_ACK_OP library element for that CPU once, so knowHow must not
 * be null.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
  internal class AckOpBlockInformation : NamedBlockInformationBase
  {
    Siemens.Welrator.Safety.Interface.KnowHow.ILibraryKnowHowPlus KnowHow { get;  }

    public string VersionGuid { get;  }

    public AckOpBlockInformation(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu, int blockNumber, Siemens.Welrator.Safety.Interface.KnowHow.ILibraryKnowHowPlus knowHow)
    {
      KnowHow = knowHow;
      FCpu = fCpu;
      BlockNumber = blockNumber;
      VersionGuid = KnowHow.GetLibElementInfo(FCpu, "F_ACK_OP", false).VersionGuid;
    }
  }
}
