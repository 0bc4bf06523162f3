/*
 * Checks the LAD networks of a block's compile units with CheckForTabBetweenPowerlineAndOr and can
 * optionally repair them. ExecuteCommentCheckRepair holds a read-only ident manager registration
 * for the whole loop. It creates one CUCCheckTabBetweenOrAndPowerline for each non-empty compile
 * unit and logs a failure or repair based on that unit's result. Run takes the network either from
 * the consistency-check network cache or by reading the compile unit's XML. It converts the
 * network to a tree and runs the check on it; the repair runs only afterwards, and only when the
 * check reported a failure and repair was requested.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.PowerlineToTabToOr
{
    using System;
    using System.Linq;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class CheckTabBetweenOrAndPowerline
    {
        /// <summary>
        /// Receives one failure or repair entry per affected compile unit; a Passed unit produces
        /// no entry.
        /// </summary>
        private readonly Logger.IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        /// <summary>
        /// Passed on unchanged to every per-unit checker, which uses it to look up the network
        /// cache.
        /// </summary>
        private readonly IActionContext m_CheckAndRepairContext;

        public CheckTabBetweenOrAndPowerline(Logger.IFLDCheckAndRepairLogger checkAndRepairLogger, IActionContext checkAndRepairContext)
        {
            if (checkAndRepairLogger == null)
            {
                throw new ArgumentNullException(nameof(checkAndRepairLogger));
            }

            if (checkAndRepairContext == null)
            {
                throw new ArgumentNullException(nameof(checkAndRepairContext));
            }

            this.m_ICheckAndRepairLogger = checkAndRepairLogger;
            this.m_CheckAndRepairContext = checkAndRepairContext;
        }

        /// <summary>
        /// Returns true only when every non-empty compile unit comes back Passed. A unit that was
        /// repaired also makes the result false, so a caller cannot tell a fully repaired run from
        /// an unrepaired one by the return value alone.
        /// </summary>
        public bool ExecuteCommentCheckRepair(ICompileUnitCollection compileUnitCollection, bool repair)
        {
            if (compileUnitCollection == null)
            {
                throw new ArgumentNullException(nameof(compileUnitCollection));
            }

            bool success = true;
            // This registration stays open while every unit is processed, and each Run opens its
            // own FullAccess registration nested inside it.
            using (compileUnitCollection.Parent.IdentManager.Register(IdentManagerRegisterMode.ReadOnlyStatic))
            {
                // Empty units are filtered out here, and Run also returns Passed for them, so they
                // are never counted or logged.
                foreach (var compileUnit in compileUnitCollection.Where(a => !a.IsEmpty))
                {
                    var checkRepairInstance = new CUCCheckTabBetweenOrAndPowerline(compileUnit, this.m_CheckAndRepairContext);
                    var checkResult = checkRepairInstance.Run(repair);

                    // Repaired counts as not passed here as well, so a repair run that fixed units
                    // still returns false.
                    if (checkResult != CUCTabBetweenPowerlineAndOrResult.Passed)
                    {
                        success = false;
                    }

                    // Only Failed and Repaired produce a log entry; Passed and any other value
                    // fall through silently.
                    switch (checkResult)
                    {
                        case CUCTabBetweenPowerlineAndOrResult.Failed:
                            this.m_ICheckAndRepairLogger.LogCheckFLDTabBetweenOrAndPowerlineError(GetDetailsMessage(compileUnitCollection, compileUnit), compileUnit);
                            break;
                        case CUCTabBetweenPowerlineAndOrResult.Repaired:
                            this.m_ICheckAndRepairLogger.LogCheckTabBetweenOrAndPowerlineRepair(GetDetailsMessage(compileUnitCollection, compileUnit), compileUnit);
                            break;
                        default:
                            break;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Builds a single-line description for the log; the number is the unit's zero-based index
        /// plus one, so the first unit in the collection is reported as "CompileUnit Number=1".
        /// </summary>
        public static string GetDetailsMessage(ICompileUnitCollection compileUnitCollection, ICompileUnit compileUnit)
        {
            return string.Format("CompileUnit RefId={0}", compileUnit.RefID)
                + ", CompileUnit Name=" + compileUnit.Title
                + string.Format(", CompileUnit Number={0}", compileUnitCollection.IndexOf(compileUnit) + 1)
                + ", CompileUnit Language=" + compileUnit.ProgrammingLanguage.ToString();
        }
    }

    internal class CUCCheckTabBetweenOrAndPowerline
    {
        private readonly ICompileUnit m_CompileUnit;
        private readonly IActionContext m_CheckAndRepairContext;

        public CUCCheckTabBetweenOrAndPowerline(ICompileUnit compileUnit, IActionContext checkAndRepairContext)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            if (checkAndRepairContext == null)
            {
                throw new ArgumentNullException(nameof(checkAndRepairContext));
            }

            this.m_CompileUnit = compileUnit;
            this.m_CheckAndRepairContext = checkAndRepairContext;
        }

        /// <summary>
        /// Defaults to Passed, so a unit that is empty, not LAD, whose network cannot be loaded, or
        /// whose tree conversion fails is reported as Passed rather than Failed.
        /// </summary>
        public CUCTabBetweenPowerlineAndOrResult Run(bool repair)
        {
            var result = CUCTabBetweenPowerlineAndOrResult.Passed;

            if (!this.m_CompileUnit.IsEmpty && this.m_CompileUnit.ProgrammingLanguage.IsAnyLAD())
            {
                using (this.m_CompileUnit.Parent.IdentManager.Register(IdentManagerRegisterMode.FullAccess))
                {
                    CheckForTabBetweenPowerlineAndOr instanceConsistencyCheck = new CheckForTabBetweenPowerlineAndOr();
                    IFLDNet fldNet = null;

                    // Cache handling
                    IFLDCompileCacheForNetwork netCache = this.m_CheckAndRepairContext.GetConsistencyCheckNetworkCache(this.m_CompileUnit);
                    // With a cache, the network is obtained through the cache; a false return
                    // discards whatever came back in the out value.
                    if (netCache != null)
                    {
                        if (!netCache.TryGetOrCreateNetAndReadXMLAndCopy(out fldNet))
                        {
                            fldNet = null;
                        }
                    }
                    else
                    {
                        // Without a cache, a fresh Net is built with the default
                        // ProgrammingLanguage and filled from the compile unit's XML; a read error
                        // drops it.
                        fldNet = new Net(this.m_CompileUnit, default(ProgrammingLanguage));
                        if (fldNet.Serialization.TryReadXmlFromCompileUnit().Error)
                        {
                            fldNet = null;
                        }
                    }

                    if (fldNet != null)
                    {
                        IFLDFldToTree ifldFldToTree = fldNet.AccessHelper.GetNewFldToTree();
                        // The PLC's IsPlusPLC flag is passed to the tree conversion as its third
                        // argument.
                        bool pLCNAMUR = this.m_CompileUnit.Parent.PLC.IsPlusPLC;
                        var calRes = ifldFldToTree.ToTree(true, true, pLCNAMUR);
                        // The check runs only on a successfully built tree; otherwise result keeps
                        // its Passed default.
                        if (calRes == true)
                        {
                            TabBetweenPowerlineAndOrResult checkResult = instanceConsistencyCheck.RunCheck(ifldFldToTree);
                            switch (checkResult)
                            {
                                case TabBetweenPowerlineAndOrResult.Failed:
                                    result = CUCTabBetweenPowerlineAndOrResult.Failed;
                                    break;
                                case TabBetweenPowerlineAndOrResult.Passed:
                                    result = CUCTabBetweenPowerlineAndOrResult.Passed;
                                    break;
                                // Check results other than Failed and Passed leave result
                                // unchanged.
                                default:
                                    break;
                            }
                        }
                    }

                    // The repair works on the compile unit itself, not on the tree that was
                    // checked; any outcome other than Repaired keeps the unit reported as Failed.
                    if (repair && result == CUCTabBetweenPowerlineAndOrResult.Failed)
                    {
                        var checkRepairResult = instanceConsistencyCheck.RunRepair(this.m_CompileUnit);
                        switch (checkRepairResult)
                        {
                            case TabBetweenPowerlineAndOrResult.Repaired:
                                result = CUCTabBetweenPowerlineAndOrResult.Repaired;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            return result;
        }
    }
}
