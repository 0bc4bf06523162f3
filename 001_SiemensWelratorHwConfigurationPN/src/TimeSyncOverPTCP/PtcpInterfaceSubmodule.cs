/*
 * Builds a view of an interface submodule for time sync over PTCP, holding its PTCP role, its IO
 * role and the controller it syncs against. The builder checks the parent device item. Under a
 * head module, the submodule is a linked device, and its controller is built from the controller
 * interface it is connected to. Otherwise the submodule is treated as a controller.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Ptcp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP
{
  public class PtcpInterfaceSubmodule : IPtcpInterfaceSubModule
  {
    public PtcpInterfaceSubmodule(PtcpRole role,
                                  IoRole ioRole)
    {
      Role = role;
      // A controller-role submodule is its own controller.
      Controller = this;
      IoRole = ioRole;
    }

    public PtcpInterfaceSubmodule(PtcpRole role,
                                  IoRole ioRole,
                                  IPtcpInterfaceSubModule controller)
    {
      Role = role;
      Controller = controller;
      IoRole = ioRole;
    }

    public PtcpRole Role { get; }

    public IPtcpInterfaceSubModule Controller { get; }

    public IoRole IoRole { get; }
  }

  static class PtcpInterfaceSubModuleBuilder
  {
    public static IPtcpInterfaceSubModule BuildIPtcpInterfaceSubModule(IConfigBase configObject)
    {
      if (configObject == null)
        return null;

      IConfigObject interfaceSubmodule = (IConfigObject)configObject;

      if (DeviceItemType.Get((IConfigObject)interfaceSubmodule.GetParent()) is DeviceItemType { Headmodule: true })
      {
        // The access code is not checked here, so a device-side submodule is built even when the
        // role attribute read fails.
        PtcpRole role = (PtcpRole)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnTimeSyncOverPtcpRole", new AttributeAccessCode(), 0);
        // Controller becomes null when there is no controller interface or when its role attribute
        // cannot be read.
        IPtcpInterfaceSubModule controller = BuildControllerIPtcpInterfaceSubModule(interfaceSubmodule.GetControllerInterfaceOfDeviceInterface());
        return new PtcpInterfaceSubmodule(role, IoRole.LinkedDevice, controller);
      }
      else
      {
        return BuildControllerIPtcpInterfaceSubModule(interfaceSubmodule);
      }
    }

    static IPtcpInterfaceSubModule BuildControllerIPtcpInterfaceSubModule(IConfigObject interfaceSubModule)
    {
      if (interfaceSubModule != null)
      {
        AttributeAccessCode accessCode = new AttributeAccessCode();
        PtcpRole role = (PtcpRole)interfaceSubModule.AttributeAccess.GetAnyAttribute<int>("PnTimeSyncOverPtcpRole", accessCode, 0);

        // Only a read that succeeds yields a controller. Any other access code gives null.
        return accessCode.Code == AttributeAccessCode.AccessCode.Noerror
          ? new PtcpInterfaceSubmodule(role, IoRole.IoController)
          : null;
      }

      return null;
    }
  }
}
