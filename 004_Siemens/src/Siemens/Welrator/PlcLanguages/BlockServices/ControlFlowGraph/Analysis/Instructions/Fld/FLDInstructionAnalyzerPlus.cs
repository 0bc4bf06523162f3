using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
    /// <summary>
    /// Register and branch-node rules for the Plus family. Unlike the 300 rules, it checks
    /// absorption and the simple-OR case before setting the flag.
    /// </summary>
    internal class FLDInstructionAnalyzerPlus : FLDInstructionAnalyzer
    {
        internal FLDInstructionAnalyzerPlus()
        {
            // Both register tables are filled before any analysis call.
            InitializeUseRegDefinition();
            InitializeDefRegDefinition();
        }

        /// <summary>
        /// Gets the behavior of the nfl flag for the specified FLD part
        /// </summary>
        /// <param name="fldPart">FLD part</param>
        /// <returns>the behavior</returns>
        public override NFLBehavior GetNFLBehavior(IFLDPart fldPart)
        {
            NFLBehavior ret;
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

        private void InitializeUseRegDefinition()
        {
            // The NC contact reads ACCU1 and RLO, but its definition entry writes only ACCU1.
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldContactNC,
                                       Mc7RegisterSet.ACCU1 | Mc7RegisterSet.RLO, RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.FldContact, Mc7RegisterSet.RLO, RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.FldContactNot, Mc7RegisterSet.RLO, RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.FldCoil, Mc7RegisterSet.ACCU1, RegisterBehavior.READ);
            ChangeRegisterForUseAndDef(GateTypeInternal.FldCoilSet, Mc7RegisterSet.RLO, RegisterBehavior.READ);
        }

        private void InitializeDefRegDefinition()
        {
            ChangeRegisterForUseAndDef(GateTypeInternal.AFldContactNC, Mc7RegisterSet.ACCU1,
                                       RegisterBehavior.WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.FldContact, Mc7RegisterSet.RLO, RegisterBehavior.WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.FldContactNot, Mc7RegisterSet.RLO, RegisterBehavior.WRITE);
            // Coil and set coil get READ_WRITE in the definition table, while their use entries
            // read ACCU1 and RLO respectively.
            ChangeRegisterForUseAndDef(GateTypeInternal.FldCoil, Mc7RegisterSet.ACCU1, RegisterBehavior.READ_WRITE);
            ChangeRegisterForUseAndDef(GateTypeInternal.FldCoilSet, Mc7RegisterSet.RLO, RegisterBehavior.READ_WRITE);
        }

        private NFLBehavior CheckStandardRulesForNodeFlag(IFLDPart fldPart)
        {
            var ret = NFLBehavior.IGNORE;
            IFLDPartConnection firstInputConn;
            // load input and test on power rail; UID of power rail is const
            fldPart.AccessHelper.TryGetConnection(PinNames.FLD_IN, out firstInputConn);

            if (firstInputConn != null && firstInputConn.Wire != null && firstInputConn.Wire.Connections != null)
            {
                // More than two connections means the input wire branches beyond this part and its
                // feeder, which alone sets the flag.
                if (firstInputConn.Wire.AccessHelper.ConnectionCount > 2)
                {
                    // not only attached by power rail and this part, its and-functionality is enough to set nfl flag
                    ret = NFLBehavior.SET;
                }
                else
                {
                    // With exactly two connections, the part at the other end of the input wire
                    // and this part's output side decide the result.
                    IFLDPart prevPart = GetNextPartOfConnection(firstInputConn);
                    bool isAbsorption;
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
                            // we have to check absorption (see DOCTime 106832)
                            isAbsorption = IsLastInputConnectionToNextPart(fldPart);
                            // Absorption here means this gate's output wire ends on the last input
                            // pin of the following logic gate.
                            if (isAbsorption)
                            {
                                // if the actpart is a "absorption part", we ignore it, otherwise it would reset 
                                // the nfl flag
                                ret = NFLBehavior.IGNORE;
                            }
                            else
                            {
                                ret = NFLBehavior.SET;
                            }
                        }
                        else
                        {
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
                        if (prevPart.GateFacade.GateType == GateTypeInternal.FldAnd
                            || prevPart.GateFacade.GateType == GateTypeInternal.FldOr
                            || prevPart.GateFacade.GateType == GateTypeInternal.FldXOR)
                        {
                            // we have to check absorption (see DOCTime 106832)
                            isAbsorption = IsLastInputConnectionToNextPart(fldPart);
                            if (isAbsorption)
                            {
                                // if the actpart is a "absorption part", we ignore it, otherwise it would reset 
                                // the nfl flag
                                ret = NFLBehavior.IGNORE;
                            }
                            else
                            {
                                // A contact that is not absorbed still stays IGNORE when every
                                // input of the gate it feeds comes from contacts on one shared
                                // wire.
                                bool thisIsContactPartOfSimplyOr = IsContactPartOfSimplyOR(fldPart);
                                if (!thisIsContactPartOfSimplyOr)
                                {
                                    ret = NFLBehavior.SET;
                                }
                                else
                                {
                                    ret = NFLBehavior.IGNORE;
                                }
                            }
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

        /// <summary>
        /// Absorption: There are two following parts AF; <b>OR</b> - <b>OR</b>. 
        ///             The right input wire of the second <b>OR</b> ends at the next part.
        /// </summary>
        /// <param name="part">the FLD part</param>
        /// <returns>true if one of the input wires ends in the <b>OR</b> and also in the next part</returns>
        private bool IsLastInputConnectionToNextPart(IFLDPart part)
        {
            // Returns false when the part has no line-out connection or nothing is attached after
            // it.
            bool ret = false;
            IFLDPartConnection outConnection;
            if (part.AccessHelper.TryGetLineOutConnection(out outConnection))
            {
                IFLDPart nextPart = GetNextPartOfConnection(outConnection);
                if (nextPart != null)
                {
                    GateTypeInternal gateType = nextPart.GateFacade.GateType;
                    // Any other kind of following gate raises InvalidOperationException instead of
                    // returning false.
                    if (gateType != GateTypeInternal.FldAnd &&
                        gateType != GateTypeInternal.FldOr && gateType != GateTypeInternal.FldXOR)
                    {
                        throw new InvalidOperationException("The next part has to be an AND, OR or XOR!");
                    }

                    if (outConnection != null && outConnection.Wire != null)
                    {
                        foreach (IFLDPartConnection conn in outConnection.Wire.AccessHelper.GetPartConnections())
                        {
                            // Only in/out pins with a number count, and the match is the pin whose
                            // number equals its cardinality, the last one. Example: on a
                            // three-input OR, pin 3 with cardinality 3 makes this true, while pin
                            // 2 does not.
                            if (conn.Pin.Dir == Lang.FLDiagram.PinDirection.INOUT)
                            {
                                if (conn.UId.PinNumber.HasValue)
                                {
                                    if (conn.UId.PinNumber.Value == conn.Cardinality)
                                    {
                                        ret = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Checks, if this part is nearly similiar as a contact and the output connection is an <b>OR</b>
        /// </summary>
        /// <param name="fldContact">the contact</param>
        /// <returns>true, if the contact is strict connected with an or</returns>
        /// <remarks>we make an exemption for this nfl-behavior</remarks>
        private bool IsContactPartOfSimplyOR(IFLDPart fldContact)
        {
            bool ret = false;
            // Non-contact parts, and contacts with nothing found on the output side, are never
            // treated as part of a simple OR.
            if (IsPartSimiliarAsContact(fldContact))
            {
                IFLDPart actPart = GetPartOfOutputConnection(fldContact);
                if (actPart != null)
                {
                    ret = AreAllInputsOfORConnectedToSameWire(actPart);
                }
            }
            return ret;
        }

        /// <summary>
        /// Checks, if the input connection is connected with a wire
        /// </summary>
        /// <param name="fldContact">the contact</param>
        /// <param name="uidOfInputWire">the uid of the wire (can be 0 for first call)</param>
        /// <returns>true, if the connection exists and is connected with the same wire</returns>
        private bool IsContactConnectedToWire(IFLDPart fldContact, ref int uidOfInputWire)
        {
            bool ret = false;
            // Parts that are not contact-like, or have no connection list, never match.
            if (IsPartSimiliarAsContact(fldContact))
            {
                if (fldContact.Connections != null)
                {
                    IFLDPartConnection inputConn;
                    if (!fldContact.AccessHelper.TryGetConnection(PinNames.FLD_CONTACT_IN, out inputConn))
                    {
                        // we also accept simply assignments for if statements
                        fldContact.AccessHelper.TryGetConnection(PinNames.FLD_ASSIGNMENT_CONTACT, out inputConn);
                    }

                    // If neither pin yielded a wired connection, the part does not match and the
                    // stored UId is left unchanged.
                    if (inputConn != null && inputConn.Wire != null)
                    {
                        // Zero means no wire has been fixed yet. The first connected contact
                        // records its wire and matches, and later ones must carry the same UId.
                        if (uidOfInputWire == 0)
                        {
                            uidOfInputWire = inputConn.Wire.UId;
                            ret = true;
                        }
                        else if (inputConn.Wire.UId == uidOfInputWire)
                        {
                            ret = true;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Checks, if all inputs are connected to the same wire
        /// </summary>
        /// <param name="fldOR">the or</param>
        /// <returns>true, if all inputs of the or are connected to the same wire</returns>
        private bool AreAllInputsOfORConnectedToSameWire(IFLDPart fldOR)
        {
            // Starts true, so a part with no input pins counts as all on one wire. The loop stops
            // at the first mismatch.
            bool ret = true;
            // Passed by ref on every iteration, so the first input's wire becomes the reference.
            // Example: contacts on wires 7 and 7 give true, and on 7 and 9 give false.
            int inpuWireUid = 0;
            for (int i = 0; i < fldOR.AccessHelper.ConnectionsCount && ret; i++)
            {
                IFLDPartConnection conn = fldOR.Connections.Values[i];
                // Output pins are skipped, so only inputs are compared.
                if (conn.Pin.IsInDir)
                {
                    IFLDPart p = GetPreviousPartOfConnection(conn);
                    ret = IsContactConnectedToWire(p, ref inpuWireUid);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the next part of the output connection
        /// </summary>
        /// <param name="actPart"></param>
        /// <returns></returns>
        private IFLDPart GetPartOfOutputConnection(IFLDPart actPart)
        {
            IFLDPart ret = null;
            // A null part yields null.
            if (actPart != null)
            {
                IFLDPartConnection actConn;
                actPart.AccessHelper.TryGetConnection(PinNames.FLD_IN, out actConn);
                ret = GetNextPartOfConnection(actConn);
            }
            return ret;
        }

        #endregion
    }
}
