using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// The watch and force table service of a project (loaded as "PlcLanguages.VatService"): it
  /// keeps one device per controller target, through which the tables of that target run their
  /// jobs, and hands out the device's force table.
  /// </summary>
  internal class VatService : IVatService
  {
    private readonly List<IVatDevice> m_VatDevices = new List<IVatDevice>();

    /// <summary>
    /// The devices of the controller targets whose tables were opened.
    /// </summary>
    public IList VatDevices
    {
      get { return m_VatDevices; }
    }

    /// <summary>
    /// The device of the given controller target; null if none of its tables was opened.
    /// </summary>
    public IVatDevice GetVatDevice(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
      {
        return null;
      }
      return m_VatDevices.Find(device => controllerTarget.Equals(device.ControllerTarget));
    }

    /// <summary>
    /// The device named by the given device string; null if no device has it.
    /// </summary>
    public IVatDevice GetVatDevice(string str)
    {
      return m_VatDevices.Find(device => device.DeviceString == str);
    }

    /// <summary>
    /// The force table of the given controller target: the active force table of its device.
    /// </summary>
    public IVarTable GetForceTable(ICoreObject controllerTarget)
    {
      IVatDevice device = GetVatDevice(controllerTarget);
      return device == null ? null : device.GetActiveForceTable();
    }
  }
}
