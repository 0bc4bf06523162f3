/*
 * Checks one compile unit's network for OR parts that must be combined with their parent and, in
 * fix mode, repairs them and writes the changed network back. The net comes from the
 * consistency-check network cache when the context has one. Otherwise it is built fresh from the
 * unit's XML. The net is then turned into an expression tree before the check or repair runs. All
 * of this happens under an ident-manager registration in add-address-comments mode, which the
 * using block disposes on every exit path. If the net cannot be read or turned into a tree, both
 * out lists stay null and the unit counts as passing.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.OrWireInKOP;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.OrWireInKOP
{
    public class CUCCheckOrWireInKOP
    {
        private readonly ICompileUnit m_CompileUnit;
        private readonly IActionContext m_CheckAndRepairContext;

        public CUCCheckOrWireInKOP(ICompileUnit compileUnit, IActionContext checkAndRepairContext)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (checkAndRepairContext == null)
            {
                throw new ArgumentNullException("checkAndRepairContext");
            }

            m_CompileUnit = compileUnit;
            m_CheckAndRepairContext = checkAndRepairContext;
        }

        /// <summary>
        /// Returns true when no OR part is left needing a combine. In fix mode, repaired parts do
        /// not count against the result. Example: RunRepair reporting no errors and repaired parts
        /// 12 and 17 writes the XML back, returns true, and leaves [12, 17] in
        /// oPartsCombinedWithParent.
        /// </summary>
        public bool TryCheck(bool fix, out IList<int> oPartsToBeCombinedWithParent, out IList<int> oPartsCombinedWithParent )
        {
            oPartsToBeCombinedWithParent = null;
            oPartsCombinedWithParent = null;

            // This cast, and the ITargetInfoProvider cast below, throw InvalidCastException if the
            // unit's parent does not implement that interface.
            using (((IIECPLObject)m_CompileUnit.Parent).IdentManager.Register(IdentManagerRegisterMode.AddAddressComments))
            {
                IFLDNet net;

                IFLDCompileCacheForNetwork compileCacheDataNetwork = FLDConsistencyCheckCacheContextExtender.GetConsistencyCheckNetworkCache(
                    m_CheckAndRepairContext,
                    m_CompileUnit);

                if (compileCacheDataNetwork != null)
                {
                    if (!compileCacheDataNetwork.TryGetOrCreateNetAndReadXMLAndCopy(out net, null, null))
                    {
                        net = null;
                    }
                }
                else
                {
                    net = new Net(m_CompileUnit, ProgrammingLanguage.NONE, null, null);
                    if (net.Serialization.TryReadXmlFromCompileUnit().Error)
                    {
                        net = null;
                    }
                }

                if (net != null)
                {
                    IFLDFldToTree fldToTree = net.AccessHelper.GetNewFldToTree();
                    bool isPlusPLC = ((ITargetInfoProvider)m_CompileUnit.Parent).PLC.IsPlusPLC;

                    // creating an expression tree from the fbd network
                    if (fldToTree.ToTree(true, true, isPlusPLC))
                    {
                        if (fix)
                        {
                            var orWireInKopResult = CheckOrWireInKOP.RunRepair(net);
                            oPartsToBeCombinedWithParent = orWireInKopResult.OrsWithError;
                            oPartsCombinedWithParent = orWireInKopResult.OrsRepaired;

                            // The null-conditional makes a null list compare false, so XML is
                            // written only when at least one part was actually repaired.
                            if (oPartsCombinedWithParent?.Count > 0)
                            {
                                net.Serialization.WriteXmlToCompileUnit();
                            }
                        }
                        else
                        {
                            oPartsToBeCombinedWithParent = CheckOrWireInKOP.RunCheck(net);
                        }
                    }
                }
            }
            return (oPartsToBeCombinedWithParent == null || oPartsToBeCombinedWithParent.Count == 0);
        }
    }
}
