/*
 * Answers consistency questions about time sync over PTCP for one interface submodule and its
 * controller.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Ptcp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP
{
  public class TimeSyncOverPtcpConsistencyChecker
  {
    IPtcpInterfaceSubModule m_InterfaceSubmodule;

    public TimeSyncOverPtcpConsistencyChecker(IPtcpInterfaceSubModule interfaceSubModule)
    {
      m_InterfaceSubmodule = interfaceSubModule;
    }

    public bool CheckControllerIsNotInSyncWhileDeviceIsInSync()
    {
      // Expects Controller to be non-null, which CheckIfControllerSupportsPtcp tests. This returns
      // false for a controller-role submodule, because it is its own controller.
      return m_InterfaceSubmodule.Controller.Role == PtcpRole.NotInSync && m_InterfaceSubmodule.Role != PtcpRole.NotInSync;
    }

    public bool CheckIfPTCPEnabledInInterface()
    {
      return m_InterfaceSubmodule.Role != PtcpRole.NotInSync;
    }

    public bool CheckIfControllerSupportsPtcp()
    {
      // Null means the builder found no controller interface with a readable role attribute.
      return m_InterfaceSubmodule.Controller != null;
    }
  }
}
