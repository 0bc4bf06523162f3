/*
 * Runs the post-import steps on an FLD net and then writes the net to the compile unit as XML.
 * WriteFLDToCompileUnit chains three stages with &&: the literal constant update, a series of
 * import repairs and checks, and a final consistency check. A false result stops the chain, yet
 * the XML write still runs whenever nothing has thrown. The repair stage updates XRef locations,
 * calc equation validity, open branches, connection kinds and OR wires, then builds the FLD tree
 * and uses it to check and repair ZI order. A missing tree raises TextLadException unless the net
 * carries debug XML.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.OrWireInKOP;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
    using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
    using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class TextFldCompileUnitWriter : ITextFldCompileUnitWriter
    {
        private readonly IFLDNet m_FLDNet;

        public TextFldCompileUnitWriter(IFLDNet fldNet)
        {
            m_FLDNet = fldNet;
        }

        public void WriteFLDToCompileUnit()
        {
            // Because of &&, a false from UpdateLiteralConstant skips both later stages, and a
            // false from UpdateOnImport skips ConsistencyCheck.
            bool success = UpdateLiteralConstant() &&
                           UpdateOnImport() &&
                           ConsistencyCheck();

            // Serialization is attempted whatever the chained result is.
            TryWriteXmlToCompileUnit();
        }

        private bool UpdateLiteralConstant()
        {
            return m_FLDNet.NetCheck.UpdateLiteralConstant();
        }

        private bool UpdateOnImport()
        {
            // Each following step runs only while all previous steps returned true.
            bool onImportCheckAndUpdateResult = UpdateXRefsOnImport();
            onImportCheckAndUpdateResult = onImportCheckAndUpdateResult && UpdateCalcEquationValid();
            onImportCheckAndUpdateResult = onImportCheckAndUpdateResult && DoReplaceOpenbranchAsFirstOutputOfTABInFBD();
            onImportCheckAndUpdateResult = onImportCheckAndUpdateResult && UpdateConnectionWiringOnImport();
            onImportCheckAndUpdateResult = onImportCheckAndUpdateResult && UpdateBooleanOrConnectedWithAShortWireInKOP();
            IFLDTree tree = null;
            // tree stays null both when tree creation fails and when an earlier step returned
            // false so that CheckTreeCreation was skipped; any earlier failure therefore also
            // reaches the null-tree branch.
            onImportCheckAndUpdateResult = onImportCheckAndUpdateResult && CheckTreeCreation(out tree, true);
            if (tree == null)
            {
                // With debug XML this returns true, replacing any earlier false result and
                // skipping the ZI order check.
                if (HasDebugXmlNet())
                {
                    return true;
                }

                throw new TextLadException("The file contains inconsistencies that violate ZI rules.");
            }

            // Reached only with a tree; the result is still false when an earlier step failed,
            // because && skips the ZI check.
            onImportCheckAndUpdateResult = onImportCheckAndUpdateResult && CheckAndUpdateZIOrder(tree);

            return onImportCheckAndUpdateResult;
        }

        private bool ConsistencyCheck()
        {
            // The single & evaluates CheckXRef even when the net consistency check fails, so both
            // checks always run.
            return m_FLDNet.NetCheck.ConsistencyCheck() & CheckXRef();
        }

        private bool TryWriteXmlToCompileUnit()
        {
            // Passes null to the serialization and returns only the Success flag of its result.
            return m_FLDNet.Serialization.TryWriteXmlToCompileUnit(null).Success;
        }

        /// <summary>
        /// Updates the XRefs for all wires and parts, like calls, instructions and comparators.
        /// It doesn't check whether the XRefs can be validated by relevant symboltables, libraries etc.
        /// It is sufficient for TextFld so far.
        /// </summary>
        /// <returns>True</returns>
        private bool UpdateXRefsOnImport()
        {
            m_FLDNet.NetUpdate.UpdateAllXRefLocactions();

            return true;
        }

        private bool UpdateCalcEquationValid()
        {
            bool result = true;
            // Without parts nothing is checked and the method returns true.
            if (m_FLDNet?.Parts != null)
            {
                CheckCalcEquation equationCheck = null;
                foreach (IFLDPart part in m_FLDNet.Parts.Values)
                {
                    if (part.AsCalcPart != null && part.PartAttributes.SupportsEquation)
                    {
                        // m_FLDNet.Calc() runs once, just before the first equation checked, and
                        // not at all when no calc part supports equations.
                        if (equationCheck == null)
                        {
                            equationCheck = new CheckCalcEquation();
                            m_FLDNet.Calc();
                        }
                        BlockLogicError error;
                        string[] errorArguments;
                        bool equationValid = equationCheck.CheckEquation(part.AsCalcPart, out error, out errorArguments);
                        // The attribute is written only when the new validity differs from the
                        // stored one.
                        if (part.PartAttributes.EquationValid != equationValid)
                        {
                            part.PartAttributes.EquationValid = equationValid;
                        }
                    }
                }
            }
            return result;
        }

        private bool DoReplaceOpenbranchAsFirstOutputOfTABInFBD()
        {
            bool result = true;
            if (m_FLDNet != null)
            {
                // Runs over all wires of the net; the method returns true whatever the replacement
                // does.
                ReplaceOpenbranchAsFirstOutputOfTABInFBD.Replace(m_FLDNet.Wires.Values);
            }
            return result;
        }

        /// <summary>
        /// Checks and updates the connection kind of wires and parts as needed.
        /// </summary>
        private bool UpdateConnectionWiringOnImport()
        {
            ICheckConnectionKindResult result = CheckConnectionKind.RunCheck(m_FLDNet, true);
            if (result != null && result.Error)
            {
                // A net with debug XML counts as success despite connection errors.
                if (HasDebugXmlNet())
                {
                    return true;
                }

                IErrorLogger errorLogger = null;
                foreach (var invalidConnection in result.InvalidConnections)
                {
                    errorLogger?.LogError(
                        invalidConnection.Wire.UId, BlockLogicError.FldConnectionPinNotConnected, 
                        invalidConnection.Wire.UId.ToString(), invalidConnection.Part.UId.ToString(),  
                        invalidConnection.XMLKey);
                }
            }

            // A null check result counts as failure, like a result with Error set.
            return result != null && !result.Error;
        }

        /// <summary>
        /// Shows the OR wires have one input wire with short distance.
        /// </summary>
        private bool UpdateBooleanOrConnectedWithAShortWireInKOP()
        {
            CheckOrWireInKOPResult result = CheckOrWireInKOP.RunRepair(m_FLDNet);
            // Succeeds when there is no result, no error list or an empty one.
            return (result?.OrsWithError == null || result?.OrsWithError.Count == 0);
        }

        private bool CheckTreeCreation(out IFLDTree tree, bool logErrors)
        {
            // PlusTarget is passed to the tree check as its basic FLD flag.
            bool basicFLD = m_FLDNet.PlusTarget;
            var treeCheck = new CheckTreeCreation(
                m_FLDNet
                , true
                , basicFLD
                , (uid, messageId) => { _ = logErrors; });

            return treeCheck.Check(out tree);
        }

        private bool CheckAndUpdateZIOrder(IFLDTree tree)
        {
            // A null tree yields false.
            bool result = false;

            if (tree != null)
            {
                // Allows fixing ZI order and sorting parts on OR wires, but not sorting OR parts
                // in TAB wires; the same dependency object serves the check, the repair and the
                // recheck.
                IZIOrderDependency zIOrderDependency = new ZIOrderDependency(m_FLDNet, tree)
                {
                    FixZIOrderIfPossible = true,
                    SortPartsConnectedToORWire = true
                    ,
                    SortORInTABWire = false
                };

                IZICheckResult zIOrderCheckResults = ZIOrderCheck.RunZIOrderCheck(zIOrderDependency);
                if (zIOrderCheckResults.Error)
                {
                    ZIOrderCheck.TryRepairZIOrder(zIOrderDependency);
                    zIOrderCheckResults = ZIOrderCheck.RunZIOrderCheck(zIOrderDependency);
                }

                // The order is checked again after a repair, so a repaired net reports success.
                result = !zIOrderCheckResults.Error;
            }

            return result;
        }

        private bool CheckXRef()
        {
            bool correct = true;
            // The updateXRef()-method of the LD compile import is capable to recover a wrong extended XRef location for comparators and instructions in FLD nets.
            // So, where can't throw an XRef error here, otherwise we break compatiblity with version 300 and we can't import all FLD projects any more.
            var config = new BaseXRefCheckConfiguration(false)
            {
                CheckLocationDetails = true,
                LogFeedbackMessageInDebugMode = false
            };

            // A null result is treated as failure, the same as an unsuccessful one.
            var xrefCheckResult = FLDXRefCheckExtensionForFldNet.CheckXRefForFLDNet(m_FLDNet, config);
            if(xrefCheckResult == null || !xrefCheckResult.Success)
            {
                correct = false;
            }

            return correct;
        }

        private bool HasDebugXmlNet()
        {
            // This flag alone turns the null-tree case and connection errors into success.
            return m_FLDNet.DebugXmlNet.IsNotEmpty();
        }
    }
}
