/*
 * Checks the UIds of each non-empty FLD-language compile unit in a collection, then either reports
 * what it finds or repairs it. For each unit, a network is taken from the action context's
 * consistency-check network cache. If there is no cache, a new network is built over the compile
 * unit and read from its XML. FLDUIdCheck then returns the offending UIds. In repair mode the
 * network is written back to the compile unit and a repair is logged; otherwise the UIds are
 * logged as invalid and the result becomes false. The whole loop runs inside one ident manager
 * registration that protects registered idents.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Siemens.Welrator.PlcLanguages.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLD.TextLad.DOLExternal.Operation;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDCompileCacheState;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.PlcLanguages.Information.DOLExternal.MakeInformation;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.UId;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.SwTarget;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.UId
{
    /// <summary>
    /// Represents the class for UId declaration checks of LAD network blocks.
    /// </summary>
    internal class CheckFLDUId
    {
        #region Constructors

        /// <summary>
        /// Both dependencies are mandatory; a null argument throws ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        public CheckFLDUId(IFLDCheckAndRepairLogger checkAndRepairLogger, IActionContext checkAndRepairContext)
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
        #endregion

        #region Private methods

        /// <summary>
        /// Receives one repair or one invalid-UId message for each compile unit that has findings.
        /// </summary>
        private IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;

        /// <summary>
        /// Used only to look up the consistency-check network cache for each compile unit.
        /// </summary>
        private IActionContext m_CheckAndRepairContext;

        /// <summary>
        /// Joins the UIds in list order with ", ", so [3, 17, 42] gives "3, 17, 42". An empty list
        /// gives an empty string, and duplicates are kept as they are.
        /// </summary>
        private static string GetUIdsWithDictIdErrorString(IList<int> uidsWithDictIdError)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < uidsWithDictIdError.Count; ++i)
            {
                // The separator goes only before the second and later entries, so there is no
                // leading or trailing comma.
                if (i != 0)
                {
                    sb.Append(", ");
                }
                sb.Append(String.Format("{0}", uidsWithDictIdError[i]));
            }
            return sb.ToString();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Executes the comment check on the given collection of LAD/FBD compile units.
        /// </summary>
        /// <param name="compileUnitCollection">The collection of compile units to check.</param>
        /// <param name="repair">Repair if inconsistencies are found</param>
        /// <returns>True if the check was successful, otherwise false.</returns>
        public bool ExecuteCommentCheckRepair(ICompileUnitCollection compileUnitCollection, bool repair)
        {
            if (compileUnitCollection == null)
            {
                throw new ArgumentNullException("compileUnitCollection");
            }

            bool result = true;
            // The registration is held for the whole loop and is released by the using block even
            // if a check throws.
            using (compileUnitCollection.Parent.IdentManager.Register(
                IdentManagerRegisterMode.ProtectRegisteredIdents))
            {
                foreach (ICompileUnit compileUnit in compileUnitCollection)
                {
                    // Empty units and units not in an FLD language are skipped and never affect
                    // the result.
                    if (!compileUnit.IsEmpty
                        && CheckLanguageAffected.IsFldProgrammingLanguage(compileUnit))
                    {
                        IFLDNet net = null;
                        IFLDCompileCacheForNetwork netCache = FLDConsistencyCheckCacheContextExtender.GetConsistencyCheckNetworkCache(m_CheckAndRepairContext, compileUnit);
                        // The cached path asks the cache for its network with both arguments null.
                        // Without a cache, the new Net must read the unit's XML before it holds
                        // anything to check.
                        if (netCache != null)
                        {
                            net = netCache.GetOrCreateNetAndReadXMLAndCopy(null, null);
                        }
                        else
                        {
                            net = new Net(compileUnit);
                            net.Serialization.ReadXmlFromCompileUnit();
                        }

                        IList<int> uIdsCheck = null;

                        // The repair flag goes to the check itself; this method only persists and
                        // logs the outcome.
                        FLDUIdCheck uidCheck = new FLDUIdCheck(net, repair);

                        uIdsCheck = uidCheck.CheckUIdsOfFLDNetwork();

                        // A null or empty list means the unit has no findings.
                        if ((uIdsCheck != null) && (uIdsCheck.Count > 0))
                        {
                            if (repair)
                            {
                                // Writing the XML back before logging is what puts the repaired
                                // network into the compile unit; without it the change would stay
                                // in the network object only.
                                net.Serialization.WriteXmlToCompileUnit();
                                m_ICheckAndRepairLogger.LogRepairUIdComment(GetUIdsWithDictIdErrorString(uIdsCheck), compileUnit);
                            }
                            else
                            {
                                m_ICheckAndRepairLogger.LogInvalidUIdComment(GetUIdsWithDictIdErrorString(uIdsCheck), compileUnit);
                                // Only check mode clears the result; in repair mode findings are
                                // written back and the method can still return true.
                                result = false;
                            }
                        }
                    }
                }
            }
            // True when no unit had findings, or when running in repair mode.
            return result;
        }
        #endregion
    }
}
