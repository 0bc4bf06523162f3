/*
 * Sets up the register use and def tables and decides the nfl flag behavior of FLD parts for the
 * 300 target. The constructor feeds ChangeRegisterForUseAndDef one READ entry and then one WRITE
 * entry per gate type, on top of whatever the base constructor, which runs first, has already set.
 * GetNFLBehavior sends AND, OR, XOR and contact-like parts through CheckStandardRulesForNodeFlag.
 * That method inspects the wire at the part's FLD_IN pin and the part that GetNextPartOfConnection
 * returns for it. Every other part goes to the base rules.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using IFLDWireConnection=Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWireConnection;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
    internal class FLDInstructionAnalyzer300 : FLDInstructionAnalyzer
    {
        internal FLDInstructionAnalyzer300()
        {
            // READ entries are registered before WRITE entries. Both methods are private, so a
            // derived class's methods of the same name do not replace these calls.
            InitializeUseReg();
            InitializeDefReg();
        }

        /// <summary>
        /// Gets the NFLBehavior
        /// </summary>
        /// <param name="fldPart">FLD part</param>
        /// <returns>the behavior</returns>
        public override NFLBehavior GetNFLBehavior(IFLDPart fldPart)
        {
            NFLBehavior ret;
            // Contact-like parts take the same path as the three logic gates, so both kinds get
            // the wire-based rules below instead of the base behavior.
            if (fldPart.GateFacade.GateType == GateTypeInternal.FldAnd
                || fldPart.GateFacade.GateType == GateTypeInternal.FldOr
                || fldPart.GateFacade.GateType == GateTypeInternal.FldXOR ||
                IsPartSimiliarAsContact(fldPart))
            {
                ret = CheckStandardRulesForNodeFlag(fldPart);
            }
            else
            {
                // partcontroller will check if there are crosslines
                ret = base.GetNFLBehavior(fldPart);
            }
            return ret;
        }

        #region private Methods

        private void InitializeUseReg()
        {
            // Of these seven gate types only XOR reads a register (RLO); the others are registered
            // with an empty read set.
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldAnd, Mc7RegisterSet.Empty,
                                       RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldOr, Mc7RegisterSet.Empty,
                                       RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldXOR, Mc7RegisterSet.RLO,
                                       RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldContact, Mc7RegisterSet.Empty,
                                       RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldCall, Mc7RegisterSet.Empty,
                                       RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldAssignment,
                                       Mc7RegisterSet.Empty, RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldCoil, Mc7RegisterSet.Empty,
                                       RegisterBehavior.READ);
        }

        private void InitializeDefReg()
        {
            // Only Call and Assignment write registers here, Call the DB register and Assignment
            // the DI register; the other five are registered with an empty write set.
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldAnd, Mc7RegisterSet.Empty,
                                       RegisterBehavior.WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldOr, Mc7RegisterSet.Empty, RegisterBehavior.WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldXOR, Mc7RegisterSet.Empty,
                                       RegisterBehavior.WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldContact, Mc7RegisterSet.Empty,
                                       RegisterBehavior.WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldCall, Mc7RegisterSet.DB,
                                       RegisterBehavior.WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldAssignment, Mc7RegisterSet.DI,
                                       RegisterBehavior.WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldCoil, Mc7RegisterSet.Empty, RegisterBehavior.WRITE);
        }

        /// <summary>
        /// Starts from IGNORE, which is also the result when the FLD_IN connection, its wire or the
        /// wire's connections are missing.
        /// </summary>
        private NFLBehavior CheckStandardRulesForNodeFlag(IFLDPart fldPart)
        {
            var ret = NFLBehavior.IGNORE;
            IFLDPartConnection firstInputConn;
            // load input and test on power rail; UID of power rail is const
            fldPart.AccessHelper.TryGetConnection(PinNames.FLD_IN, out firstInputConn);

            if (firstInputConn != null && firstInputConn.Wire != null && firstInputConn.Wire.Connections != null)
            {
                // Example: a wire joining the power rail, this part and one more part has 3
                // connections, which is above 2, so the flag is SET without looking at any
                // neighbor.
                if (firstInputConn.Wire.AccessHelper.ConnectionCount > 2)
                {
                    // not only attached by power rail and this part, its and-functionality is enough to set nfl flag
                    ret = NFLBehavior.SET;
                }
                else
                {
                    // With at most two connections on the input wire, the decision depends on the
                    // gate type of the part that GetNextPartOfConnection yields for this input.
                    IFLDPart prevPart = GetNextPartOfConnection(firstInputConn);
                    // For a gate part there are three cases. If the neighbor has the same gate
                    // type, CheckAllInputConnectionsOfPart decides. A different logic gate gives
                    // SET. Any other part makes the result follow that neighbor's base behavior.
                    if (fldPart.GateFacade.GateType == GateTypeInternal.FldAnd
                        || fldPart.GateFacade.GateType == GateTypeInternal.FldOr
                        || fldPart.GateFacade.GateType == GateTypeInternal.FldXOR)
                    {
                        // this part is nearly similairly to part before; we have to check other input wire
                        if (prevPart.GateFacade.GateType == fldPart.GateFacade.GateType)
                        {
                            // only if all inputwires of other connections are connected with wire, we 
                            // will conect this with nflflag
                            ret = CheckAllInputConnectionsOfPart(prevPart);
                        }
                        else if (prevPart.GateFacade.GateType == GateTypeInternal.FldAnd
                                || prevPart.GateFacade.GateType == GateTypeInternal.FldOr
                                || prevPart.GateFacade.GateType == GateTypeInternal.FldXOR)
                        {
                            ret = NFLBehavior.SET;
                        }
                        else
                        {
                            // This calls the base rules directly, not this override, so the
                            // neighbor is never run through CheckStandardRulesForNodeFlag again.
                            NFLBehavior preNFLBehavior = base.GetNFLBehavior(prevPart);
                            if (preNFLBehavior == NFLBehavior.RESET)
                            {
                                // if nfl flag will be reset anyway, we can ignore this
                                ret = NFLBehavior.IGNORE;
                            }
                            else
                            {
                                ret = NFLBehavior.SET;
                            }
                        }
                    }
                    else if (IsPartSimiliarAsContact(fldPart))
                    {
                        // A contact-like part is SET only when the neighbor is an AND, OR or XOR;
                        // after any other part it keeps the initial IGNORE.
                        if (prevPart.GateFacade.GateType == GateTypeInternal.FldAnd
                            || prevPart.GateFacade.GateType == GateTypeInternal.FldOr
                            || prevPart.GateFacade.GateType == GateTypeInternal.FldXOR)
                        {
                            ret = NFLBehavior.SET;
                        }
                    }
                    else
                    {
                        ret = NFLBehavior.IGNORE;
                    }
                }
            }
            return ret;
        }

        #endregion
    }
}
