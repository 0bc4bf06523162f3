/*
 * Runs the detailed ident and cross-reference location check, with optional repair, for a single
 * compile unit. TryCheck registers with the parent's ident manager for the whole run. It then gets
 * a network either from the consistency-check cache attached to the action context or by reading
 * the unit's XML directly, and hands it to an FLDLocationContentCheck whose check and repair
 * containers are passed back to the caller. A network that cannot be loaded is not reported as a
 * failure: the method then returns true with both containers null.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.Calls;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FCOs;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.Locations;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPublic.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Error;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck
{
    public class CUCFLDLocationContent
    {
        private readonly ICompileUnit m_CompileUnit;
        private readonly IActionContext m_CheckAndRepairContext;

        public CUCFLDLocationContent(ICompileUnit compileUnit, IActionContext checkAndRepairContext)
        {
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
            m_CheckAndRepairContext = checkAndRepairContext ?? throw new ArgumentNullException(nameof(checkAndRepairContext));
        }

        /// <summary>
        /// Performs a long serialize based consistency check for the IIdent affiliations and the XRefLocations for a CodeBlock.
        /// </summary>
        /// <param name="fix">Whether or not to do any repairs.</param>
        /// <param name="checkResultContainer">If not 'null' the check result, otherwise 'null' (with return value 'true' only).</param>
        /// <param name="repairResultContainer">If not 'null' the repair result, otherwise 'null' (with return value 'true' only).</param>
        /// <returns>Whether the check could be performed or not.</returns>
        public bool TryCheck(bool fix, out IResultContainerForCUC checkResultContainer, out IResultContainerForCUC repairResultContainer)
        {
            bool couldCheck = true;

            checkResultContainer = null;
            repairResultContainer = null;

            // The registration is disposed when the using block ends. The ident manager therefore
            // stays registered while the network is loaded and checked, and is released even if
            // either step throws.
            using (m_CompileUnit.Parent.IdentManager.Register(IdentManagerRegisterMode.AutoUnregistration))
            {
                IFLDNet net = null;

                // The cache is looked up for this compile unit in the check-and-repair context;
                // when none is available, the network is built and read directly in the else
                // branch.
                var netCache = FLDConsistencyCheckCacheContextExtender.GetConsistencyCheckNetworkCache(m_CheckAndRepairContext, m_CompileUnit);

                if (netCache != null)
                {
                    // If the cache cannot provide a net, net is set to null so that the check
                    // below is skipped.
                    if (!netCache.TryGetOrCreateNetAndReadXMLAndCopy(out net))
                    {
                        net = null;
                    }
                }
                else
                {
                    // Without a cache, a fresh net is created for the compile unit with no
                    // programming language and filled from the unit's stored XML.
                    net = new Net(m_CompileUnit, ProgrammingLanguage.None);

                    // A read error leaves net null, which skips the check and keeps couldCheck
                    // true.
                    if (net.Serialization.TryReadXmlFromCompileUnit().Error)
                    {
                        net = null;
                    }
                }

                if (net != null)
                {
                    // The check receives the net together with the parent, ident manager and
                    // compile unit RefID taken from the net's own dependency, not from the fields
                    // of this class.
                    IFLDLocationContentCheckForCUC xRefCheck = new FLDLocationContentCheck(net, net.Dependency.Parent, net.Dependency.IdentManager, net.Dependency.CompileUnit.RefID);
                    xRefCheck.CheckLocationDetails(fix);

                    checkResultContainer = xRefCheck.CheckResultContainer;
                    if (fix)
                    {
                        repairResultContainer = xRefCheck.RepairResultContainer;
                        // With repair enabled, the result becomes false when ident-based errors
                        // remain in the repair container; a missing container or list counts as
                        // zero. Without repair, the return value stays true whatever the check
                        // found.
                        couldCheck &= (repairResultContainer?.LocationsWithErrorsIdentBased?.Count ?? 0) == 0;
                    }
                }
            }

            return couldCheck;
        }
    }
}
