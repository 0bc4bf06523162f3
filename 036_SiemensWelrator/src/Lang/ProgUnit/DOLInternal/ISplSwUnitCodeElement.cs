using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// A code element of the unit.
  /// </summary>
  public interface ISplSwUnitCodeElement : 
    ISwUnitCodeElement,
    ISplSwUnitAccessibleElementCoreObjectBL,
    IUnitCodeElement,
    ISwUnitChangeable,
    IBrowsable
  {
    /// <summary>
    /// Name of this unit element.
    /// </summary>
    new string Name
    {
      // Redeclared with a setter, so unit code elements can be renamed.
      get;
      // A setter hidden by new is not reached through the base interface's Name.
      set;
    }

    /// <summary>
    /// Owning unit, maybe <c>null</c>.
    /// </summary>
    new ISplSwUnit Unit
    {
      // Can be set to null; the owning unit may be null.
      get; 
      // Setting it moves the element to another unit. Manager is still reached through the unit.
      set; 
    }

    /// <summary>
    /// Container defining unit this unit element is an element of, maybe <c>null</c>.
    /// </summary>
    ISplSwUnitManager Manager
    {
      // May be null.
      get;
    }

    /// <summary>
    /// Used to provide events for this element and its direct dependents.
    /// </summary>
    ISplSwUnitNotificationProvider NotificationProvider { get; }

    /// <summary>
    /// Is the index a system object
    /// </summary>
    bool IsSystemObject { get; }

    /// <summary>
    /// Verifies that this unit element is supported by the SCP element.
    /// </summary>
    /// <param name = "serviceId">service id as name of delegate</param>
    /// <param name = "messageId">message id of the delegate</param>
    /// <param name = "parameters">message parameters for message creation.</param>
    /// <returns><c>true</c> if the unit element is supported, otherwise <c>false</c>.</returns>
    bool IsSupported(out string serviceId, out string messageId, out MessageCellParameters parameters);
  }
}
