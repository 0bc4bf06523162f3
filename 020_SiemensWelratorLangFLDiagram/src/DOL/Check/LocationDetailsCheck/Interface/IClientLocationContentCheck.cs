using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface
{
  /// <summary>
  /// Collects text output of the location check; Log gives all lines written so far.
  /// </summary>
  internal interface ICheckLogger
  {
    void LogIdentManagerContent(IIdentManager identManager, string headline);
    void LogAllExpectedLocationsUIdBased(IList<ILocationDetailsCompareUIdResult> allExpectedLocationsUIdBased, string headline);
    void LogAllExpectedLocationsIdentsBased(IList<IIdentListElement> allExpectedLocationsIdentsBased, string headline);
    void LogUIdsRequireModifiction(IList<int> uIdsRequireModification, string headline);
    IEnumerable<string> Log { get; }
  }
  //--
  internal interface ICheckResultContainer
  {
    /// <summary>
    /// Counts the locations checked and those found to exist, for the check summary.
    /// </summary>
    int CountCheckedLocations { get; }
    int CountExistingLocations { get; }
    IList<ICheckResultForUsage> LocationsWithErrorsUIdBased { get; }
    IList<ICheckResultForUsageElement> LocationsWithErrorsIdentBased { get; }
  }
  //--
  internal interface ICheckResultForUsage
  {
    string GetDetailString();
    IList<ICheckResultForUsageElement> GetElementInfos();
  }
  //--
  internal interface ICheckResultForUsageElement
  {
    IIdent Ident { get; }
    IList<CrossRefLocation> ExistingLocations { get; }
    IList<CrossRefLocation?> ExpectedLocations { get; }
  }
  //--
  internal interface IClientLocationContentCheck
  {
    /// <summary>
    /// Separate result containers for the check and for the repair pass.
    /// </summary>
    ICheckResultContainer CheckResultContainer { get; }
    ICheckResultContainer RepairResultContainer { get; }
    /// <summary>
    /// With fixXRef set, the cross-reference locations found wrong are also repaired.
    /// </summary>
    void CheckLocationDetails(bool fixXRef);
  }
  //--
  internal interface IFixLocation
  {
    /// <summary>
    /// Returns true if the location was changed.
    /// </summary>
    bool UpdateLocation();
  }
  //--
  internal interface IIdentDependencyNode
  {
    /// <summary>
    /// Number of all cross references found for this ident.
    /// </summary>
    int AllXRefsCount { get; }
    /// <summary>
    /// Null when no cross reference is expected for this node.
    /// </summary>
    CrossRefLocation? ExpectedXRef { get; }
    IIdent Ident { get; }
    int IdentRefId { get; }
    /// <summary>
    /// Locations of the idents that this ident references, which build the dependency tree.
    /// </summary>
    IList<IIdentDependencyNode> LocationsOfReferencedIdents { get; }
  }
  //--
  internal interface IIdentList
  {
    /// <summary>
    /// Keyed by ident so each ident appears once.
    /// </summary>
    IDictionary<IIdent, IIdentListElement> IdentListElements { get; }
  }
  //--
  internal interface ILocationDetailsCompareUIdResult
  {
    /// <summary>
    /// UId of the net element whose locations are compared.
    /// </summary>
    int UId { get; }
    IFLDNetElement SourceElement { get; }
    IFLDNet SourceNet { get; }
    IIdent Ident { get; }
    /// <summary>
    /// Returns the IIdentList that represents the list of all Idents that are
    /// referenced leading to the <see cref="IFLDNetElement"/>.
    /// </summary>
    /// <see cref="IIdentList"/>
    IIdentList IdentList { get; }
    /// <summary>
    /// All <see cref="IIdent"/> referenced will be represented by this property.
    /// </summary>
    IEnumerable<IIdentListElement> IdentListElements { get; }
    IIdentDependencyNode IdentDependencyTree { get; }
    /// <summary>
    /// Returns the count of expected XRefs for the located IFLDNetElement.
    /// </summary>
    int ExpectedXRefsCount { get;}
    /// <summary>
    /// True if all XRefs have the same content.
    /// </summary>
    bool AllXRefsHaveSameContent { get; }
  }
  //--
  internal interface IIdentListElement
  {
    /// <summary>
    /// The <see cref="IIdent"/> that belongs to this 
    /// <see cref="IIdentListElement"/>.
    /// </summary>
    IIdent Ident { get; }
    /// <summary>
    /// List of all expected <see cref="CrossRefLocation"/> for this Ident.
    /// </summary>
    IList<CrossRefLocation?> ExpectedLocations { get; }
    /// <summary>
    /// List of all existing <see cref="CrossRefLocation"/> for this Ident.
    /// </summary>
    IList<CrossRefLocation> ExistingLocations { get; }
    /// <summary>
    /// Differences between expected and existing locations for this ident.
    /// </summary>
    IXRefChangeList XRefChangeList { get; }
    /// <summary>
    /// Adds one expectedXRef to the members <see cref="ExpectedLocations"/>.
    /// </summary>
    void AddExpectedLocation(CrossRefLocation? expectedXRef);
    /// <summary>
    /// Adds multiple expectedXRefs to the members <see cref="ExpectedLocations"/>.
    /// </summary>
    void AddExpectedLocation(IEnumerable<CrossRefLocation?> expectedXRefs);
  }
  //--
  internal interface IXRefChangeList
  {
    /// <summary>
    /// Existing and expected locations sorted into keep, delete and add lists.
    /// </summary>
    IList<CrossRefLocation> LocationsOkay { get; }
    IList<CrossRefLocation> LocationsToDelete { get; }
    IList<CrossRefLocation> LocationsToAdd{ get; }
    /// <summary>
    /// The <see cref="CrossRefLocation"/> that exist already but need to be updated with their correct content.
    /// </summary>
    IList<CrossRefLocation> LocationsToUpdate{ get; }

    /// <summary>
    /// Sum of the locations that must change, used to decide whether a repair is needed.
    /// </summary>
    int CountLocationsToChange { get; }
  }

}
