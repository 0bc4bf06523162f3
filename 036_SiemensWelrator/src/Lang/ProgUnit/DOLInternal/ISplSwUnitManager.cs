using Siemens.Automation.ObjectFrame.BusinessLogic;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// This is a manager for all units that are loaded in a software unit manager instance.
  /// </summary>
  public interface ISplSwUnitManager : 
    ISwUnitManager, 
    IUnitContainer, 
    IBusinessLogicObject
  {
    /// <summary>
    /// Create a named unit. If name already exists the search for new name will begin with from 0. 'newname0' will be replaced by 'origname0__1'
    /// </summary>
    /// <param name="name">original name of the unit to be created.</param>
    /// <param name="id">id of the unit to be stored.</param>
    /// <param name="subtype">additional control attributes of the unit to be stored.</param>
    ISplSwUnit CreateUnit(string name, int id = 0, IEnumerable<string> subtype = null);

    /// <summary>
    /// Gets all contained and existing units by name and id.
    /// </summary>
    /// <param name="excludeDefaultUnit">if true, exclude the default unit from the result list.</param>
    IReadOnlyList<ISplSwUnit> GetUnits(bool excludeDefaultUnit = false);

    /// <summary>
    /// Find a unit by name.
    /// </summary>
    /// <param name="unitName">Name of searched unit.</param>
    /// <returns>Found unit or <c>null</c>.</returns>
    ISplSwUnit FindUnit(string unitName);
    
    /// <summary>
    /// Get the container unit of the given core object
    /// </summary>
    /// <param name="containedObject">the contained core object</param>
    /// <returns>the unit containing the core object</returns>
    ISplSwUnit GetContainingUnit(ICoreObject containedObject);

    /// <summary>
    /// Update all units allocated fingerprint. If it is <c>null</c> all unit will update otherwise only the <paramref name="unitsToUpdate"/> will update.
    /// </summary>
    /// <param name="unitsToUpdate">List of units to be updated, if <paramref name="unitsToUpdate"/> is null all will be updated.</param>
    void UpdateUnitsFingerprint(IEnumerable<ISplSwUnit> unitsToUpdate = null);

    /// <summary>
    /// Used to provide events for this element and its dependents(= units and unit code elements).
    /// </summary>
    ISplSwUnitNotificationProvider NotificationProvider { get; }

    /// <summary>
    /// Gets the maximum unit count.
    /// </summary>
    int MaximumUnitCount { get; }
    
    /// <summary>
    /// Gets the restriction checker object for code in unit management.
    /// </summary>
    ISplSwUnitRestrictionService RestrictionService { get; }
  }
}
