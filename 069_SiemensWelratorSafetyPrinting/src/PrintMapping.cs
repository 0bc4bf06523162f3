/*
 * Two extension predicates sort print elements by their PrintId into hardware and software output.
 * The ten Software_ ids are printable only as software. Header, RailSlot, FIdbCapable and the four
 * device ids are printable as neither. Any other id, including an unknown one, is printable only
 * as hardware, and a null element is printable as neither.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;

namespace Siemens.Welrator.Safety.Printing
{
  /// <summary>
  /// Mapping between the elements of the print object and to be printed items
  /// </summary>
  internal static class PrintMapping
  {
    /// <summary>
    /// Works as an exclusion list, so a newly added PrintId prints as hardware unless it is added
    /// to these cases.
    /// </summary>
    public static bool IsPrintableHardware(this IPrintElement printElement)
    {
      if (printElement == null)
      {
        return (false);
      }

      switch (printElement.PrintId)
      {
        case "Header":
        case "RailSlot":
        case "FIdbCapable":

        case "Software_MonitoringTime":
        case "Software_BehaviorAfterChannelFault":
        case "Software_DbName":
        case "Software_DbNumber":
        case "Software_FCrcSeed":
        case "Software_DbUsedInRuntimegroup":
        case "Software_StartAddressInput":
        case "Software_StartAddressOutput":
        case "Software_HardwareIdentifier":
        case "Software_FPassivation":

        case "DeviceGeneration":
        case "DeviceOrigin":
        case "IsNotAssignedSharedDevice":
        case "IsNotAssignedFdxMod":
          return (false);
      }

      return (true);
    }

    /// <summary>
    /// Works as an inclusion list that must repeat the Software_ cases excluded above, or an
    /// element would print in both sections or in neither.
    /// </summary>
    public static bool IsPrintableSoftware(this IPrintElement printElement)
    {
      if (printElement == null)
      {
        return (false);
      }

      switch (printElement.PrintId)
      {
        case "Software_MonitoringTime":
        case "Software_BehaviorAfterChannelFault":
        case "Software_DbName":
        case "Software_DbNumber":
        case "Software_FCrcSeed":
        case "Software_DbUsedInRuntimegroup":
        case "Software_StartAddressInput":
        case "Software_StartAddressOutput":
        case "Software_HardwareIdentifier":
        case "Software_FPassivation":
        return (true);
      }

      return (false);
    }
  }
}
