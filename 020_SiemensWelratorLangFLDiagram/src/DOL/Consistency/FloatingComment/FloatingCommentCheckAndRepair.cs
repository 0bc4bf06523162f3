/*
 * Finds and optionally repairs floating comment elements in every non-empty FLD compile unit of a
 * block. Each unit's net comes from the consistency-check network cache when one is available;
 * otherwise a new Net reads the XML from the unit. FLDDictIdCheck, given the repair flag, returns
 * the floating elements it found. In repair mode the net is written back and a repair is logged,
 * while in check-only mode an invalid comment is logged and the result becomes false.
 */
#region Used Namespaces

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.FloatingComment
{
    /// <summary>
    /// Walks a block's compile units and runs the dictionary-id check on each one. It owns the
    /// logger and the optional action context.
    /// </summary>
    internal class FloatingCommentCheckAndRepair
    {
        private readonly IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        private readonly IActionContext m_CheckAndRepairContext;

        /// <summary>
        /// Only the logger is required. The context may be null, in which case every net is built
        /// directly from its compile unit.
        /// </summary>
        public FloatingCommentCheckAndRepair(IFLDCheckAndRepairLogger checkAndRepairLogger, IActionContext checkAndRepairContext)
        {
            if (checkAndRepairLogger == null)
            {
                throw new ArgumentNullException("checkAndRepairLogger");
            }

            m_ICheckAndRepairLogger = checkAndRepairLogger;
            m_CheckAndRepairContext = checkAndRepairContext;
        }

        /// <summary>
        /// Returns false only when a finding is left unrepaired. Repaired units keep the result
        /// true.
        /// </summary>
        public bool ExecuteCommentCheckRepair(ICompileUnitCollection compileUnitCollection, bool repair)
        {
            if (compileUnitCollection == null)
            {
                throw new ArgumentNullException("compileUnitCollection");
            }

            bool retVal = true;

            // One ForceNew registration covers the check and any write-back of every unit.
            using (compileUnitCollection.Parent.IdentManager.Register(IdentManagerRegisterMode.ForceNew))
            {
                foreach (ICompileUnit compileUnit in compileUnitCollection)
                {
                    if (compileUnit.IsEmpty)
                    {
                        continue;
                    }

                    if (!CheckLanguageAffected.IsFldProgrammingLanguage(compileUnit))
                    {
                        continue;
                    }

                    IFLDNet net = null;

                    // The null-conditional call lets a missing context fall through to the
                    // direct-read branch below.
                    IFLDCompileCacheForNetwork networkCheckAndRepair = m_CheckAndRepairContext?.GetConsistencyCheckNetworkCache(compileUnit);
                    if (networkCheckAndRepair != null)
                    {
                        net = networkCheckAndRepair.GetOrCreateNetAndReadXMLAndCopy();
                    }
                    else
                    {
                        net = new Net(compileUnit);
                        net.Serialization.ReadXmlFromCompileUnit();
                    }

                    FLDDictIdCheck check = new FLDDictIdCheck(net, compileUnit, repair);

                    IList<int> floatingEle = check.CheckDictId();

                    // A unit without floating elements logs nothing and does not change the
                    // result.
                    if (floatingEle == null || floatingEle.Count == 0)
                    {
                        continue;
                    }

                    // In repair mode the net is written back to the unit and the repair is logged.
                    // Continue then skips the failure path, so retVal stays true.
                    if (repair)
                    {
                        net.Serialization.WriteXmlToCompileUnit();
                        m_ICheckAndRepairLogger.LogRepairFloatingComment(compileUnit);
                        continue;
                    }

                    // Check-only mode logs the unit as invalid and marks the whole run as failed.
                    m_ICheckAndRepairLogger.LogInvalidFloatingComment(compileUnit);
                    retVal = false;
                }
            }

            return retVal;
        }
    }
}
