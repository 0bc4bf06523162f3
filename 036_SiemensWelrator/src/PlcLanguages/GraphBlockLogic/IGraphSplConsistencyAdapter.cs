using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Used for checking SPL block consistency (and for checking deletion before deleting facets using CheckTarget method)
    /// </summary>
    public interface IGraphSplConsistencyAdapter
    {
        /// <summary>
        /// Check for structural defects. (As described in Graph5: "2.1.16.11 Auto creation of missing TextItems on the fly while opening blocks")
        /// <see cref="IGraphInitService.FillRequiredTextLists"/>
        /// 
        /// Notes on the implementation:
        /// - Requirement about deletion structural defect checking: "Deletion tree parses must not be broken. (Delete registered objects in tree parses on target...)" (Consistencies: "6.2 Consistency of SPL")
        /// </summary>
        /// <param name="targetCoreObject">CodeBlock or Pou target</param>
        /// <param name="consistencyLogger">Messages will be reported on this instance</param>
        /// <param name="repair">true: Repair if possible; false: Don't repair (for example if repair is not allowed)</param> 
        /// <remarks>
        /// Implementation must guarantee that a NotSupportedArgumentException is thrown for targetCoreObject parameter which was not registered for consistency (SPL: target/unit; SET: block)
        /// SPL: .Net method Siemens.Simatic.PlcLanguages.LadderLogic.Adapter.LadderCheckConsistencyAdapter.RegisterConsistencyChecks will be called to register the defined Visitor methods
        /// The implementation must return before repairing when this method is called for SPL or GraphUnit child objects (for example when checking the target before the deletion of a unit)
        /// </remarks>
        /// <exception cref="ArgumentNullException">Thrown for null arguments</exception>
        /// <exception cref="NotSupportedArgumentException">Thrown, when parameter targetCoreObject ha unsupported classes or Facet combinations</exception>
        void CheckTarget(ICoreObject targetCoreObject, ICheckConsistencyLogger consistencyLogger, bool repair);

        /// <summary>
        /// Check a SPL block for structural defects (not normally done when opening a block, but after resource parsing when using IGraphSplTestInterface.RecheckAndSaveActualBlock. And when opening ExportAll full source export blocks (*_EAS_*.awl with ExportGraph5Import GraphExternalOption)
        /// For checks catching invalid texts in unit ActionLists, the referenced unit actionlist with AWL_DB must already be unmarshalled before call. Otherwise check is skipped.
        /// Otherwise this is only done when complete transaction checks are involved ("Check Consistency", "Save" and compiling)
        /// </summary>
        /// <param name="blockCoreObject">CodeBlock object</param>
        /// <param name="consistencyLogger">Messages will be reported on this instance</param>
        /// <param name="repair">true: Repair if possible; false: Don't repair (for example if repair is not allowed)</param>
        /// <param name="onlyTransactionChecks">Do only lighter checks for when saving or explicit Check Consistency, but not when opening the block.</param>
        /// <param name="blockRequiresCompile">True, if one of the checks can only be done, when the code block is compiled (see VS-13013).</param>
        /// <remarks>Parameter blockRequiresCompile might be true, e.g. for AddInfoDict inconsistency after loading of legacy blocks.</remarks>
        void CheckBlock(ICoreObject blockCoreObject, ICheckConsistencyLogger consistencyLogger, bool repair, bool onlyTransactionChecks, bool blockRequiresCompile);

        /// <summary>
        /// Tries to remove all shared TextListsEntries for given unit/graph5-block (<paramref name="targetOrUnitCoreObject"/>), that are not
        /// marked as private (<see cref="ActionListExternalXmlContainer.xmlPrivatetextlistsElementName"/>)
        /// and that are not used within any ActionList within the given scope.
        /// <remarks>
        /// Private textitems: will be removed by the SPL block import mechanisms.
        /// </remarks>
        /// </summary>
        /// <param name="targetOrUnitCoreObject">The given unit code block, or other core object to which the textlist would belong.</param>
        void DeleteUnlinkedTextListsOnTarget(ICoreObject targetOrUnitCoreObject);
    }
}
