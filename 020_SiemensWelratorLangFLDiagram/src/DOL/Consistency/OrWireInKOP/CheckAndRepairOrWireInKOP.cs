/*
 * Runs the OR-wire check or repair over every compile unit of a block and turns each reported part
 * into a log entry. Units that are empty or not in an FLD language are skipped. Each remaining
 * unit gets its own CUCCheckOrWireInKOP, and its out lists produce one error entry per unresolved
 * part and one repair entry per repaired part. The whole loop runs under an ident-manager
 * registration in remove-address-comments mode, and each unit's check opens its own
 * add-address-comments registration inside it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.PowerlineToTabToOr;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.OrWireInKOP
{
    internal class CheckAndRepairOrWireInKOP
    {
        private readonly IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        private readonly IActionContext m_CheckAndRepairContext;

        public CheckAndRepairOrWireInKOP(IFLDCheckAndRepairLogger checkAndRepairLogger, IActionContext checkAndRepairContext)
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

        public bool ExecuteCommentCheckRepair(ICompileUnitCollection compileUnitCollection, bool repair)
        {
            if (compileUnitCollection == null)
            {
                throw new ArgumentNullException("compileUnitCollection");
            }

            // Starts true and turns false only when some unit reports unresolved parts. Repaired
            // parts are logged but leave it unchanged, so a repair that fixes everything still
            // returns true.
            bool executeChecksOk = true;

            using (((IIECPLObject)compileUnitCollection.Parent).IdentManager
                .Register(IdentManagerRegisterMode.RemoveAddressComments))
            {
                foreach (var compileUnit in compileUnitCollection)
                {
                    if (!compileUnit.IsEmpty
                        && CheckLanguageAffected.IsFldProgrammingLanguage(compileUnit))
                    {
                        var currentCUCChecks = new CUCCheckOrWireInKOP(compileUnit, m_CheckAndRepairContext);
                        IList<int> oPartsToBeCombinedWithParent;
                        IList<int> oPartsCombinedWithParent;
                        // The boolean result is ignored because the out lists carry the same
                        // information, plus the repaired parts needed for logging.
                        currentCUCChecks.TryCheck(repair, out oPartsToBeCombinedWithParent, out oPartsCombinedWithParent);

                        if (oPartsToBeCombinedWithParent != null && oPartsToBeCombinedWithParent.Count > 0)
                        {
                            executeChecksOk = false;
                            foreach (var oPartUId in oPartsToBeCombinedWithParent)
                            {
                                m_ICheckAndRepairLogger.LogCheckFLDOrWireCheckError(
                                    GetDetailsMessage(compileUnitCollection, compileUnit, oPartUId), compileUnit);
                            }
                        }

                        if (oPartsCombinedWithParent != null && oPartsCombinedWithParent.Count > 0)
                        {
                            foreach (var oPartUId in oPartsCombinedWithParent)
                            {
                                m_ICheckAndRepairLogger.LogCheckFLDOrWireCheckRepair(
                                    GetDetailsMessage(compileUnitCollection, compileUnit, oPartUId), compileUnit);
                            }
                        }
                    }
                }
            }
            return executeChecksOk;
        }

        /// <summary>
        /// Builds the text attached to each log entry, and the unit number is one-based. For
        /// example, part 5 in the unit at index 2 gives "Part UId=5, compileUnit RefId=…,
        /// CompileUnit Name=…, CompileUnit Number=3".
        /// </summary>
        private static string GetDetailsMessage(ICompileUnitCollection compileUnitCollection, ICompileUnit compileUnit, int partUId)
        {
            string detailsMessage = string.Format("Part UId={0}", partUId);
            detailsMessage += string.Format(", compileUnit RefId={0}", compileUnit.RefID);
            detailsMessage += ", CompileUnit Name=" + compileUnit.Title;
            detailsMessage += string.Format(", CompileUnit Number={0}", compileUnitCollection.IndexOf(compileUnit) + 1);
            return detailsMessage;
        }
    }
}
