/*
 * Checks the template variable values of parts in each FLD compile unit of a block and, in repair
 * mode, fixes them, logging one message per finding. Do walks the compile units under a read-only
 * ident manager registration. For each unit it gets a parsed net, either from the consistency
 * check network cache of the action context or by reading the unit's XML directly, and hands it to
 * CheckTemplateVariablesOfParts. Each finding becomes a message built with GetDetailsMessage and
 * goes to the shared logger. When repairing, the changed net is written back to its compile unit.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.TemplateVariablesOfParts;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.TemplateVariablesOfParts
{
	internal class CheckTemplateVariablesOfPartsCUC
    {
        private readonly IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        private readonly IActionContext m_CheckAndRepairContext;

        public CheckTemplateVariablesOfPartsCUC(IFLDCheckAndRepairLogger checkAndRepairLogger,
            IActionContext checkAndRepairContext)
        {
            if (checkAndRepairLogger == null)
            {
                throw new System.ArgumentNullException("checkAndRepairLogger");
            }
            if (checkAndRepairContext == null)
            {
                throw new System.ArgumentNullException("checkAndRepairContext");
            }

            m_ICheckAndRepairLogger = checkAndRepairLogger;
            m_CheckAndRepairContext = checkAndRepairContext;
        }

        public bool Do(ICompileUnitCollection compileUnitCollection, bool repair)
        {
            if (compileUnitCollection == null)
            {
                throw new System.ArgumentNullException("compileUnitCollection");
            }

            bool checkRepairComplete = true;
            // The registration is held for the whole loop and is released by the using block, even
            // when an exception leaves the loop.
            using (compileUnitCollection.Parent.IdentManager.Register(IdentManagerRegisterMode.ReadOnly))
            {
                foreach (ICompileUnit compileUnit in compileUnitCollection)
                {
                    // Empty units and units whose language is not FLD are skipped and do not
                    // affect the result.
                    if (compileUnit.IsEmpty || !CheckLanguageAffected.IsFldProgrammingLanguage(compileUnit))
                    {
                        continue;
                    }
                    
                    // Create net from compile unit
                    IFLDNet net = null;
                    IFLDCompileCacheForNetwork netCache =
                    FLDConsistencyCheckCacheContextExtender.GetConsistencyCheckNetworkCache(m_CheckAndRepairContext, compileUnit);

                    if(netCache != null)
                    {
                        // If the cache cannot produce and read the net, any partly built net is
                        // dropped by resetting it to null.
                        if (!netCache.TryGetOrCreateNetAndReadXMLAndCopy(out net, null, null))
                        {
                            net = null;
                        }
                    }
                    else
                    {
                        // Without a cache, a fresh net is built for the FLD language and filled
                        // from the XML stored in the compile unit.
                        net = new Net(compileUnit, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.FLD, null, null);

                        Serialization.Feedback.Interface.ISerializationResult result = net.Serialization.TryReadXmlFromCompileUnit();
                        if (result.Error)
                        {
                            net = null;
                        }
                    }
                    
                    IList<PathWithTemplateValueErrorInfo> templateVariableErrors = GetTemplateVariableErrors(net, repair);

                    bool needToWriteCompileUnit = false;
                    if (templateVariableErrors.Count > 0)
                    {
                        // Any finding makes the overall result false, in repair mode as well as in
                        // check mode, and the remaining units are still processed.
                        checkRepairComplete = false;

#region Generate logger messages for template value errors

                        foreach (PathWithTemplateValueErrorInfo errorInfo in templateVariableErrors)
                        {
                            string message =
                                "Template Type="+errorInfo.TemplateVariableType+", Template Name="+errorInfo.TemplateVariableName+ ", Template Value="
                                + errorInfo.TemplateValue +
                                ", Gate=" + errorInfo.Part.GateName +", " + 
                                GetDetailsMessage(compileUnitCollection, compileUnit, errorInfo.Part.UId);
                            // In repair mode each finding is logged as a repair and marks the unit
                            // for writing back; otherwise it is logged as an error.
                            if (repair)
                            {
                                needToWriteCompileUnit = true;
                                m_ICheckAndRepairLogger.LogCheckTemplateVariablesOfPartsRepair(message, compileUnit);
                            }
                            else
                            {
                                m_ICheckAndRepairLogger.LogCheckTemplateVariablesOfPartsError(message, compileUnit);
                            }
                        }
#endregion
                    }

                    // The write happens once per unit, after all of its messages, and only when
                    // repair reported at least one finding.
                    if (needToWriteCompileUnit)
                    {
                        net.Serialization.WriteXmlToCompileUnit(null);
                    }
                }
            }
            return checkRepairComplete;
        }

        /// <summary>
        /// Check mode only collects errors, while repair mode takes its list from
        /// FixTemplateVariableErrors, so that one list drives both the messages and the write-back.
        /// </summary>
        private static IList<PathWithTemplateValueErrorInfo> GetTemplateVariableErrors(IFLDNet net, bool repair)
        {
            CheckTemplateVariablesOfParts ctv = new CheckTemplateVariablesOfParts(net);
            if (!repair)
            {
                return ctv.GetTemplateVariableErrors();
            }
            return ctv.FixTemplateVariableErrors();
        }

        /// <summary>
        /// The number is one-based: a unit at index 2 of the collection is reported as CompileUnit
        /// Number=3.
        /// </summary>
        private static string GetDetailsMessage(ICompileUnitCollection compileUnitCollection, 
            ICompileUnit compileUnit, int partUId)
        {
            return string.Format("Part UId={0}", partUId)
                   + string.Format(", compileUnit RefId={0}", compileUnit.RefID)
                   + ", CompileUnit Name=" + compileUnit.Title
                   + string.Format(", CompileUnit Number={0}", compileUnitCollection.IndexOf(compileUnit) + 1);
        }
    }
}
