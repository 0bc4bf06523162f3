/*
 * Checks, and optionally repairs, the connection wiring of every network in a block. Closed
 * know-how protected blocks are skipped and reported as passing. For all other blocks, each
 * non-empty FLD compile unit is checked by CUCCheckConnectionKind inside one ForceNew ident
 * manager registration. Every returned entry is turned into a message and sent to the logger as a
 * warning, error or repair, according to its state. The method returns false as soon as any unit
 * yields any entry.
 */
#region Used Namespaces

using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConnectionWiring
{
    /// <summary>
    /// Runs the wiring check over a compile unit collection and reports the findings through the
    /// check-and-repair logger.
    /// </summary>
    internal class CheckFLDConnectionWiring
    {
        private readonly IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        private readonly IActionContext m_CheckAndRepairContext;

        /// <summary>
        /// Both the logger and the action context are required. The context is handed on to each
        /// CUCCheckConnectionKind, whose constructor also rejects a null.
        /// </summary>
        public CheckFLDConnectionWiring(IFLDCheckAndRepairLogger checkAndRepairLogger, IActionContext checkAndRepairContext)
        {
            if (checkAndRepairLogger == null)
            {
                throw new ArgumentNullException("checkAndRepairLogger");
            }
            if (checkAndRepairContext == null)
            {
                throw new ArgumentNullException("checkAndRepairContext");
            }

            m_ICheckAndRepairLogger = checkAndRepairLogger;
            m_CheckAndRepairContext = checkAndRepairContext;
        }

        /// <summary>
        /// Returns true only when no compile unit produced an entry. Repaired connections also make
        /// the result false, because Fixed entries are counted like errors.
        /// </summary>
        public bool ExecuteCheckRepair(ICompileUnitCollection compileUnitCollection, bool repair)
        {
            if (compileUnitCollection == null)
            {
                throw new ArgumentNullException("compileUnitCollection");
            }

            bool retVal = true;

            // Closed know-how protected blocks are not modified.
            bool isClosedKHPBlock = IsClosedKHPBlock(compileUnitCollection);
            if (isClosedKHPBlock)
            {
                return retVal;
            }

            // ForceNew opens a fresh registration for the whole collection. The per-unit checks
            // reuse it through their own ReuseExisting registration.
            using (compileUnitCollection.Parent.IdentManager.Register(IdentManagerRegisterMode.ForceNew))
            {
                foreach (ICompileUnit compileUnit in compileUnitCollection)
                {
                    if (compileUnit.IsEmpty)
                    {
                        continue;
                    }

                    // Units in other programming languages are skipped without being reported.
                    if (!CheckLanguageAffected.IsFldProgrammingLanguage(compileUnit))
                    {
                        continue;
                    }

                    CUCCheckConnectionKind check = new CUCCheckConnectionKind(compileUnit, m_CheckAndRepairContext);
                    IList<ErrorInfoConnectionKind> errorInfos = check.RunCheck(repair);

                    // A unit without entries leaves retVal unchanged and logs nothing.
                    if (errorInfos == null || errorInfos.Count <= 0)
                    {
                        continue;
                    }

                    retVal = false;

                    foreach (ErrorInfoConnectionKind errorInfo in errorInfos)
                    {
                        // The network number is the one-based position of the unit in the
                        // collection. For example, the unit at index 0 is reported as "Network
                        // Number=1".
                        string errorMsg = string.Format("CompileUnit RefId={0}", compileUnit.RefID) +
                                          string.Format(", Network Number={0}", compileUnitCollection.IndexOf(compileUnit) + 1) +
                                          string.Format(", Part UId={0}", errorInfo.PartUId) +
                                          ", Connection name=" + errorInfo.ConnectionName +
                                          ", Section=" + errorInfo.Section;
                        // Warning and Error entries get the expected and the actual wiring
                        // appended. Fixed entries have none to add. Any other state makes the
                        // inner loop continue, so that entry is not logged at all, although retVal
                        // is already false.
                        switch (errorInfo.Fixed)
                        {
                            case ErrorInfoConnectionState.Warning:
                            case ErrorInfoConnectionState.Error:
                                errorMsg += ", Expected wiring=" + errorInfo.ExpectedWireKind +
                                            ", Is wiring=" + errorInfo.IsWireKind;
                                break;
                            case ErrorInfoConnectionState.Fixed:
                                break;
                            default:
                                continue;
                        }

                        // The entry state selects the logger method, so each entry is logged
                        // exactly once.
                        if (errorInfo.Fixed == ErrorInfoConnectionState.Warning)
                        {
                            m_ICheckAndRepairLogger.LogCheckConnectionWiringWarning(errorMsg, compileUnit, errorInfo.PartUId);
                        }
                        else if (errorInfo.Fixed == ErrorInfoConnectionState.Error)
                        {
                            m_ICheckAndRepairLogger.LogCheckConnectionWiringError(errorMsg, compileUnit, errorInfo.PartUId);
                        }
                        else if (errorInfo.Fixed == ErrorInfoConnectionState.Fixed)
                        {
                            m_ICheckAndRepairLogger.LogCheckConnectionWiringRepair(errorMsg, compileUnit, errorInfo.PartUId);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// A block counts as closed only when it is know-how protected and its protection is also
        /// active. It is read both as an IBlock and through its IIECPLObject view.
        /// </summary>
        private static bool IsClosedKHPBlock(ICompileUnitCollection compileUnitCollection)
        {
            PlcLanguages.BlockLogic.IBlock block = compileUnitCollection.Parent;
            IIECPLObject iecplObject = block;
            return iecplObject.IsKnowHowProtected && block.IsKnowHowProtectionActive(false);
        }
    }
}
