/*
 * Finishes a text-LAD import into an FLD network. It refreshes literal constants, runs a chain of
 * import repairs, builds the tree and fixes its ZI order, and checks consistency and
 * cross-references. Finally it serializes the network into the compile unit. All steps act on the
 * one IFLDNet given to the constructor. Most steps report success as a bool, so the && chains stop
 * at the first step that fails.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.OrWireInKOP;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    /// <summary>
    /// <see cref="ITextLadCompileUnitWriter"/>
    /// </summary>
    internal class TextLadCompileUnitWriter : ITextLadCompileUnitWriter
    {
        private readonly IFLDNet m_FLDNet;

        public TextLadCompileUnitWriter(IFLDNet fldNet)
        {
            m_FLDNet = fldNet;
        }

        /// <summary>
        /// <see cref="ITextLadCompileUnitWriter.WriteFLDToCompileUnit()"/>
        /// </summary>
        public void WriteFLDToCompileUnit()
        {
            // The steps run in order, and the && chain skips every later step once one returns
            // false. The serialization below runs whatever the chain returned.
            if (UpdateLiteralConstant() && UpdateOnImport() && ConsistencyCheck()) { }
            bool writeSucceeded = TryWriteXmlToCompileUnit();
        }

        private bool UpdateLiteralConstant()
        {
            return m_FLDNet.NetCheck.UpdateLiteralConstant();
        }

        private bool UpdateOnImport()
        {
            // Each repair runs only if every repair before it returned true, in this order: XRef
            // locations, calc equations, open branch replacement, connection wiring, then OR wires
            // in KOP.
            bool updateSucceeded = UpdateXRefsOnImport() && UpdateCalcEquationValid() && DoReplaceOpenbranchAsFirstOutputOfTABInFBD() && UpdateConnectionWiringOnImport() && UpdateBooleanOrConnectedWithAShortWireInKOP();
            IFLDTree tree = null;
            // If any repair failed, the tree check is skipped and tree stays null, so the import
            // ends with the exception below rather than a false return.
            bool treeCheckSucceeded = updateSucceeded && CheckTreeCreation(out tree, true);
            if (tree == null)
            {
                throw new TextLadException("Problem with ZI Order. Import Failed");
            }

            return treeCheckSucceeded && CheckAndUpdateZIOrder(tree);
        }

        private bool ConsistencyCheck()
        {
            // The single & evaluates both sides, so the cross-reference check still runs when the
            // net consistency check fails.
            return m_FLDNet.NetCheck.ConsistencyCheck() & CheckXRef();
        }

        private bool TryWriteXmlToCompileUnit()
        {
            return m_FLDNet.Serialization.TryWriteXmlToCompileUnit(null).Success;
        }

        private bool UpdateXRefsOnImport()
        {
            // Always reports success, because the location update yields no result here.
            m_FLDNet.NetUpdate.UpdateAllXRefLocactions();
            return true;
        }

        private bool UpdateCalcEquationValid()
        {
            bool updateSucceeded = true;
            if (m_FLDNet?.Parts != null)
            {
                CheckCalcEquation checkCalcEquation = null;
                // The checker is created, and m_FLDNet.Calc() is run, only once, at the first calc
                // part that supports equations. Nets without such parts skip both.
                foreach (IFLDPart part in m_FLDNet.Parts.Values)
                {
                    if (part.AsCalcPart != null && part.PartAttributes.SupportsEquation)
                    {
                        if (checkCalcEquation == null)
                        {
                            checkCalcEquation = new CheckCalcEquation();
                            m_FLDNet.Calc();
                        }

                        var equationValid = checkCalcEquation.CheckEquation(part.AsCalcPart, out BlockLogicError _, out string[] _);
                        // EquationValid is written only when the newly checked value differs from
                        // the stored one. The method returns true in every case.
                        if (part.PartAttributes.EquationValid != equationValid)
                        {
                            part.PartAttributes.EquationValid = equationValid;
                        }
                    }
                }
            }

            return updateSucceeded;
        }

        private bool DoReplaceOpenbranchAsFirstOutputOfTABInFBD()
        {
            bool replacementSucceeded = true;
            if (m_FLDNet != null)
            {
                // Returns true also when m_FLDNet is null and no replacement is done.
                ReplaceOpenbranchAsFirstOutputOfTABInFBD.Replace(m_FLDNet.Wires.Values);
            }

            return replacementSucceeded;
        }

        /// <summary>
        /// Perform the ConnectionKindCheck and do the repair if possible.
        /// </summary>
        private bool UpdateConnectionWiringOnImport()
        {
            ICheckConnectionKindResult connectionCheckResult = CheckConnectionKind.RunCheck(m_FLDNet, true);
            if (connectionCheckResult != null && connectionCheckResult.Error)
            {
                IErrorLogger errorLogger = null;
                foreach (IFLDPartConnection connection in connectionCheckResult.InvalidConnections)
                {
                    errorLogger?.LogError(connection.Wire.UId, BlockLogicError.InvalidSourceConnection, new object[] { connection.Wire.UId.ToString(), connection.Part.UId.ToString(), connection.XMLKey });
                }
            }

            // A null check result counts as failure, as does any invalid connection the check
            // reports.
            return connectionCheckResult != null && !connectionCheckResult.Error;
        }

        private bool UpdateBooleanOrConnectedWithAShortWireInKOP()
        {
            CheckOrWireInKOPResult result = CheckOrWireInKOP.RunRepair(m_FLDNet);
            // Succeeds when the repair returns null, when it reports no OR list, or when the list
            // of ORs with errors is empty.
            return (result?.OrsWithError == null || result?.OrsWithError.Count == 0);
        }

        private bool CheckTreeCreation(out IFLDTree tree, bool logErrors)
        {
            bool isTargetHigher = m_FLDNet.PlusTarget;
            // The tree is built with conversion turned on and the target flag taken from the net's
            // PlusTarget. The message callback drops every reported message.
            var treeCheck = new CheckTreeCreation(m_FLDNet, convertTree: true, isTargetHigher, (uid, messageId) =>
            {
            });
            return treeCheck.Check(out tree);
        }

        private bool CheckAndUpdateZIOrder(IFLDTree tree)
        {
            bool updateOk = false;
            // A null tree gives false without running any ZI order check.
            if (tree != null)
            {
                // The dependency allows fixing the order and sorting parts on OR wires, but not
                // sorting ORs within TAB wires.
                IZIOrderDependency checkDependency = new ZIOrderDependency(m_FLDNet, tree)
                {
                    FixZIOrderIfPossible = true, SortPartsConnectedToORWire = true, SortORInTABWire = false
                };
                IZICheckResult checkResult = ZIOrderCheck.RunZIOrderCheck(checkDependency);
                // A repair is tried on error, and the order is checked again afterwards.
                if (checkResult.Error)
                {
                    ZIOrderCheck.TryRepairZIOrder(checkDependency);
                    checkResult = ZIOrderCheck.RunZIOrderCheck(checkDependency);
                }

                updateOk = !checkResult.Error;
            }

            return updateOk;
        }

        private bool CheckXRef()
        {
            bool success = true;
            var configuration = new BaseXRefCheckConfiguration()
            {
                CheckLocationDetails = true, LogFeedbackMessageInDebugMode = false
            };
            IXRefCheckResult result = FLDXRefCheckExtensionForFldNet.CheckXRefForFLDNet(m_FLDNet, configuration);
            // A missing result is treated the same as an unsuccessful check.
            if (result == null || result.Success == false)
            {
                success = false;
            }

            return success;
        }
    }
}
