using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// A sw development unit.
  /// </summary>
  public interface ISplSwUnit : 
    ISwUnit, 
    ISwUnitChangeable,
    IBusinessLogicObject
  {
    /// <summary>
    /// Retrieves all unit elements organized as collection
    /// </summary>
    /// <returns> A list of unit elements, maybe empty</returns>
    IReadOnlyList<ISplSwUnitCodeElement> GetCodeElements();

    /// <summary>
    /// Container, that holds the unit, maybe <c>null</c>.
    /// </summary>
    ISplSwUnitManager Manager
    {
      // May be null when the unit is not held by a manager.
      get;
    }

    /// <summary>
    /// Build cloud of treated dependecy unit. In addition all used unit are assigned to a tree member by buttom-up search. Then all common tree members go to the cloud but not all members of the used unit.
    /// </summary>
    /// <param name="unitDependencyCloud">ready calculated dependency cloud.</param>
    void BuildDownloadDependencyCloud(List<ISplSwUnit> unitDependencyCloud);

    /// <summary>
    /// Build cloud of treated dependecy unit. In addition all used unit are assigned to a tree member by buttom-up search. Then all common tree members go to the cloud but not all members of the used unit. But only the direct consumer are part of the cloud not all tree members.
    /// </summary>
    /// <param name="unitDependencyCloud">ready calculated dependency cloud.</param>
    void BuildCompileDependencyCloud(List<ISplSwUnit> unitDependencyCloud);

    /// <summary>
    /// Return all elements of this unit fitting to any of the passed element codes.
    /// </summary>
    /// <param name="codeElementTypes">Flags specifying the element code types to filter.</param>
    IReadOnlyCollection<ISplSwUnitCodeElement> GetUnitElementsByTypes(SplUnitCodeElementType codeElementTypes);

    /// <summary>
    /// The system folder of this unit containing all system objects of this unit.
    /// </summary>
    ICoreObject LookupSystemfolder(string folderIdentifier);

    /// <summary>
    /// The reference manager of this unit.
    /// </summary>
    ISplSwUnitReferenceManager ReferenceManager { get; }

    /// <summary>
    /// Used to provide events for this element and its dependents.
    /// </summary>
    ISplSwUnitNotificationProvider NotificationProvider { get; }
  }
}
