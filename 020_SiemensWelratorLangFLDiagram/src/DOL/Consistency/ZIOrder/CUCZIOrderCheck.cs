using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FLGLogicAccess;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ZIOrder
{    
    /// <summary>
    /// Runs the ZI order check on one FLD compile unit. It maps the check result to error, warning
    /// or fixed entries, and when fixing is enabled it writes the repaired order back to the
    /// compile unit.
    /// </summary>
    internal class CUCZIOrderCheck
    {        
        private ICompileUnit m_CompileUnit;
        private IActionContext m_CheckAndRepairContext;
        private bool m_IsTransactionCheck;
        private bool m_Fix;
        private bool m_BlockRequiresCompile;

        public CUCZIOrderCheck(ICompileUnit compileUnit, IActionContext checkAndRepairContext, bool isTransactionCheck, bool fix, bool blockRequiresCompile)
        {            
            if (compileUnit == null) { throw new ArgumentNullException("compileUnit"); }
            if (checkAndRepairContext == null) { throw new ArgumentNullException("checkAndRepairContext"); }
            m_CompileUnit = compileUnit;
            m_CheckAndRepairContext = checkAndRepairContext;
            m_IsTransactionCheck = isTransactionCheck;
            m_Fix = fix;
            m_BlockRequiresCompile = blockRequiresCompile;
        }

        /// <summary>
        /// Execute the check.
        /// </summary>
        /// <returns>null or error list.</returns>
        public IList<ErrorInfoZIOrderCheck> RunCheck()
        {
            // An empty list means no findings. The method returns null only when the result is
            // suppressed during a transaction check.
            IList<ErrorInfoZIOrderCheck> errorInfos = new List<ErrorInfoZIOrderCheck>();

            // Set active IdentManager to transient mode for read access.
            using (m_CompileUnit.Parent.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.Transient))
            {
                IFLDNet net;
                IFLDTree tree;
                if (TryGetNetAndReadXml(out net) 
                    && TryGetTree(net, out tree))
                {
                    // The original part order and the wire connection order are captured before
                    // the check runs. The check is allowed to reorder the net in memory, and the
                    // log details must show the order as it was.
                    IList<int> origPartUIds = net.Parts.Values.Select(a => a.UId).ToList();
                    IDictionary<int, IList<int>> origWireConnectionUIds = new Dictionary<int, IList<int>>();
                    foreach (IFLDWire wire in net.Wires.Values)
                    {
                        // Connections that do not lead to a part are left out, so these lists hold
                        // only part UIds.
                        IList<int> origWires = wire.Connections.Where(a => a?.AsPartConnection?.Part != null).Select(a => a.AsPartConnection.Part.UId).ToList();
                        // Each wire UId must be unique. Dictionary.Add throws on a duplicate.
                        origWireConnectionUIds.Add(wire.UId, origWires);
                    }

                    // The check always fixes the in-memory net where it can, even when m_Fix is
                    // false. Only the write below depends on m_Fix, so without m_Fix the compile
                    // unit itself stays unchanged.
                    IZICheckResult result = ZIOrderCheck.RunZIOrderCheck(new ZIOrderDependency(net, tree) { FixZIOrderIfPossible = true});
                    // During a transaction check of a block that needs a compile anyway, an error
                    // combined with encapsulated power flow is not reported: null is returned.
                    // This happens before anything is written, even when m_Fix is set.
                    if (result.Error && new PowerFlowCheck(net).CheckForEncapsulatedPowerFlow() && m_IsTransactionCheck && m_BlockRequiresCompile)
                    {
                        return null;
                    }

                    // Errors are collected first, and then the entries for fixes or warnings.
                    // Duplicate suppression in LogWireErrors applies only within the same kind, so
                    // one wire can appear once as an error and once as fixed or warning.
                    ForwardPartErrors(errorInfos, result, origPartUIds);
                    ForwardWireErrors(errorInfos, result, origWireConnectionUIds);
                    ForwardInformationsAboutWarningOrFix(errorInfos, result, origPartUIds, origWireConnectionUIds);

                    // write net content in compile unit
                    if (m_Fix && result.ZIOrderContentHasBeenFixed())
                    {
                        // The in-memory fix reaches the compile unit only here.
                        net.Serialization.WriteXmlToCompileUnit();
                    }

                    if (m_Fix && result.Error)
                    {
                        // This runs after the write above, so it works on the XML that has just
                        // been written. Afterwards every collected entry is reported as Fixed.
                        IronZIOrderInXMLUsingFLGLogic(errorInfos, net, result);
                    }
                }
            }
            return errorInfos;
        }

        /// <summary>
        /// Tries reading from the cache or reads the network and copys the content to a new net.
        /// </summary>
        /// <param name="net">The net object, null if the function failes.</param>
        /// <returns>True if error free, else false.</returns>
        private bool TryGetNetAndReadXml(out IFLDNet net)
        {
            IFLDCompileCacheForNetwork fLDConsistencyCheckCache = m_CheckAndRepairContext.GetConsistencyCheckNetworkCache(m_CompileUnit);             

            if (fLDConsistencyCheckCache != null)
            {
                // cache used
                return fLDConsistencyCheckCache.TryGetOrCreateNetAndReadXMLAndCopy(out net);
            }

            // no cache used
            net = new Net(m_CompileUnit);
            // If reading fails, net is set to null and false is returned, so the caller never uses
            // a partially read net.
            if (net.Serialization.TryReadXmlFromCompileUnit().Success)
            {
                return true;
            }

            net = null;
            return false;
        }

        /// <summary>
        /// Create Tree.
        /// </summary>
        private bool TryGetTree(IFLDNet net, out IFLDTree tree)
        {
            if (net == null) { throw new ArgumentNullException("net"); }

            tree = null;
            IFLDFldToTree fldToTree = net.AccessHelper.GetNewFldToTree();
            // This cast throws if the block does not implement ITargetInfoProvider.
            bool convertToPLCPower = ((ITargetInfoProvider)m_CompileUnit.Parent).PLC.IsPlusPLC;
            if (!fldToTree.ToTree(true, true, convertToPLCPower))
            {
                return false;
            }
            tree = fldToTree;
            return true;
        }

        /// <summary>
        /// Reads XML, creates FLGLogic from XML and writes XML from FLGLogic.
        /// </summary>
        /// <param name="net">Net with XML.</param>
        /// <param name="result">Result with ZI Order information.</param>
        /// <param name="errorInfos">Error infos to update if fix.</param>
        private void IronZIOrderInXMLUsingFLGLogic(IList<ErrorInfoZIOrderCheck> errorInfos, IFLDNet net, IZICheckResult result)
        {            
            FLGLogicAdapter fLGLogicAdapter = new FLGLogicAdapter(m_CompileUnit, net.Dependency.IdentManager, net.Dependency.WorkingContext);
            
            fLGLogicAdapter.ReadAndWriteCompileUnitXML(net);
            
            foreach (ErrorInfoZIOrderCheck errorInfo in errorInfos)
            {
                if (errorInfo.Error != ErrorInfoKind.Fixed)
                {
                    // Once the XML has been rewritten, every finding counts as repaired, including
                    // those first recorded as errors or warnings.
                    errorInfo.Error = ErrorInfoKind.Fixed;
                }
            }
            // Eliminate fixed errors.
            ((ZICheckResult)result).Error = false;
        }

        /// <summary>
        /// Forward information about the warning or fix.
        /// </summary>
        /// <param name="errorInfos">Error infos.</param>
        /// <param name="result">Check result.</param>
        /// <param name="origPartUIds">Original UIDs of the parts.</param>
        /// <param name="origWireConnectionUIds">Original UIDs of the parts in the wire connections.</param>
        private void ForwardInformationsAboutWarningOrFix(IList<ErrorInfoZIOrderCheck> errorInfos, IZICheckResult result,
            IList<int> origPartUIds, IDictionary<int, IList<int>> origWireConnectionUIds)
        {
            // The kind for mismatches that the check has fixed: Fixed when repairing. Without
            // repair, Warning if the block needs a compile anyway, otherwise Error.
            ErrorInfoKind errorKind;
            if (m_Fix)
            {
                errorKind = ErrorInfoKind.Fixed;
            }
            else if (!m_BlockRequiresCompile)
            {
                errorKind = ErrorInfoKind.Error;
            }
            else
            {
                errorKind = ErrorInfoKind.Warning;
            }

            // LogPartErrors
            if (result?.PartMismatchesAgainstExpectedFixed != null && result.PartMismatchesAgainstExpectedFixed.Any())
            {
                LogPartErrors(errorKind, errorInfos, result, result != null ? result.PartMismatchesAgainstExpectedFixed.ToList() : null, origPartUIds);
            }

            // LogWireErrors
            if (result?.WireMismatchesAgainstExpectedFixed != null && result.WireMismatchesAgainstExpectedFixed.Any())
            {
                LogWireErrors(errorKind, errorInfos, result, result.WireMismatchesAgainstExpectedFixed.ToList(), origWireConnectionUIds);
            }
        }

        /// <summary>
        /// Forwards all wire errors.
        /// </summary>
        /// <param name="errorInfos">Error infos.</param>
        /// <param name="result">Check result.</param>
        /// <param name="origWireConnectionUIds">Original UIDs of the parts in the wire connections.</param>
        private static void ForwardWireErrors(IList<ErrorInfoZIOrderCheck> errorInfos, IZICheckResult result,
            IDictionary<int, IList<int>> origWireConnectionUIds)
        {
            List<IFLDWire> wireErrors = new List<IFLDWire>();

            if (result?.WireMismatchesAgainstExpected != null && result.WireMismatchesAgainstExpected.Any())
            {                
                wireErrors.AddRange(result.WireMismatchesAgainstExpected);
            }

            if (result?.WireMismatchesAgainstCurrent != null && result.WireMismatchesAgainstCurrent.Any())
            {             
                wireErrors.AddRange(result.WireMismatchesAgainstCurrent);
            }

            LogWireErrors(ErrorInfoKind.Error, errorInfos, result, wireErrors, origWireConnectionUIds);
        }

        /// <summary>
        /// Logs all found errors.
        /// </summary>
        /// <param name="errorKind">Error kind to use in internal logs and consistency log.</param>
        /// <param name="errorInfos">Error infos.</param>
        /// <param name="result">Check result.</param>
        /// <param name="wireErrors">Error wires.</param>
        /// <param name="origWireConnectionUIds">Original UIDs of the parts in the wire connections.</param>
        private static void LogWireErrors(ErrorInfoKind errorKind, IList<ErrorInfoZIOrderCheck> errorInfos, IZICheckResult result,
            IList<IFLDWire> wireErrors, IDictionary<int, IList<int>> origWireConnectionUIds)
        {
            foreach (IFLDWire wire in wireErrors)
            {
                // At most one entry is added per wire and kind, even if the wire appears in
                // several mismatch lists.
                if (!errorInfos.Any(a => a.WireUId.HasValue && a.WireUId.Value == wire.UId && a.Error == errorKind))
                {
                    ErrorInfoZIOrderCheck errorInfo = new ErrorInfoZIOrderCheck() { Error = errorKind, WireUId = wire.UId };

                    // Write the expectation to the details (not for fix kind).
                    if (errorKind == ErrorInfoKind.Warning || errorKind == ErrorInfoKind.Error)
                    {
                        // Powerline wires are compared with the powerline order, and all other
                        // wires with the ZI order.
                        IList<int> powerFlowUIdsInOrder = wire.Powerline ? result.UIdsOfPartsInPowerlineOrder : result.UIdsOfPartsInZIOrder;
                        // The indexer throws if the wire was not present when the original orders
                        // were captured.
                        IList<int> existing = origWireConnectionUIds[wire.UId];
                        errorInfo.ExistingUIdOrder = existing;
                        // The expected order is the full order reduced to the parts on this wire,
                        // keeping its sequence. Example: ZI order [5, 2, 8, 3] with existing [3,
                        // 5, 8] gives expected [5, 8, 3].
                        errorInfo.ExpectedUIdOrder = powerFlowUIdsInOrder.Where(a => existing.Contains(a)).ToList();
                    }

                    errorInfos.Add(errorInfo);
                }
            }
        }

        /// <summary>
        /// Forward all part errors.
        /// </summary>
        /// <param name="errorInfos">Error infos.</param>
        /// <param name="result">Check result.</param>
        /// <param name="origPartUIds">Original UIDs of the parts.</param>
        private static void ForwardPartErrors(IList<ErrorInfoZIOrderCheck> errorInfos, IZICheckResult result, IList<int> origPartUIds)
        {
            List<IFLDPart> partErrors = new List<IFLDPart>();

            if (result?.PartMismatchesAgainstExpected != null && result.PartMismatchesAgainstExpected.Any())
            {
                // result.PartMismatchesAgainstExpected are part of result.PartInDifferentRung too
                // the list with different distances could be empty
                partErrors.AddRange(result.PartMismatchesAgainstExpected);
            }

            if (result?.PartInDifferentRung != null && result.PartInDifferentRung.Any())
            {
                partErrors.AddRange(result.PartInDifferentRung.Where(a => !partErrors.Any(p => p.UId == a.UId)).ToList());
            }

            LogPartErrors(ErrorInfoKind.Error, errorInfos, result, partErrors, origPartUIds);
        }

        /// <summary>
        /// Logs the given part errors.
        /// </summary>
        /// <param name="errorKind">Error kind.</param>
        /// <param name="errorInfos">Error infos.</param>
        /// <param name="result">Check result.</param>
        /// <param name="partErrors">Part errors.</param>
        /// <param name="origPartUIds">Original UIDs of the parts.</param>
        private static void LogPartErrors(ErrorInfoKind errorKind, IList<ErrorInfoZIOrderCheck> errorInfos, IZICheckResult result, IList<IFLDPart> partErrors, IList<int> origPartUIds)
        {
            // An empty list adds nothing. Otherwise all the given parts go into a single entry.
            if (partErrors.Count > 0)
            {                
                IFLDNet net = partErrors.First().Net;

                ErrorInfoZIOrderCheck errorInfo = new ErrorInfoZIOrderCheck();
                errorInfo.Error = errorKind;
                errorInfo.PartUId = partErrors.Select(a => a.UId).ToList();
                
                // Write the expectation to the details (not for fix kind).
                if (errorKind == ErrorInfoKind.Warning || errorKind == ErrorInfoKind.Error)
                {
                    // Part entries carry the full ZI order and the original part order of the
                    // whole net, not just the affected parts.
                    errorInfo.ExpectedUIdOrder = result.UIdsOfPartsInZIOrder;
                    errorInfo.ExistingUIdOrder = origPartUIds;
                }

                errorInfos.Add(errorInfo);
            }
        }
    }
}
