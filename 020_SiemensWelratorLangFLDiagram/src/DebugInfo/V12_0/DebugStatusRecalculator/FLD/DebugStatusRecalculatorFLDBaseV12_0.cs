namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using System;

    #region class DebugStatusRecalculatorFLDBaseV12_0

    /// <summary>
    /// The special FLD evaluator based class.
    /// </summary>
    internal abstract class DebugStatusRecalculatorFLDBaseV12_0 : IDebugStatusRecalculatorFLDV12_0
    {
        #region Fields

        /// <summary>
        /// By default a debug value is constant or "0".;
        /// </summary>
        protected const DebugValueJobFlags m_defaultDebugValueJobFlags = DebugValueJobFlags.HaveIntegerValue | DebugValueJobFlags.BooleanLogic | DebugValueJobFlags.Constant;

        /// <summary>
        /// A <see cref="IDebugStatusRecalculatorFLDContext"></see> values to work with.
        /// </summary>
        private IDebugStatusRecalculatorFLDContext m_DebugStatusRecalculatorFLDContext;

        #endregion Fields

        #region .Ctors

        /// <summary>
        /// Instantiate a new <see cref="DebugStatusRecalculatorFLDBaseV12_0" /> object.
        /// </summary>
        /// <param name="debugStatusRecalculatorFLDContext">
        /// The <see cref="IDebugStatusRecalculatorFLDContext"></see> values to work with.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// if passed context is <c>null</c>
        /// </exception>
        public DebugStatusRecalculatorFLDBaseV12_0(IDebugStatusRecalculatorFLDContext debugStatusRecalculatorFLDContext)
        {
            // Check for parameter
            if (debugStatusRecalculatorFLDContext == null)
                throw new System.ArgumentNullException("debugStatusRecalculatorFLDContext");

            // remember reference
            this.m_DebugStatusRecalculatorFLDContext = debugStatusRecalculatorFLDContext;
        }

        #endregion .Ctors

        #region Properties

        /// <summary>
        /// This factory creates the debug information objects.
        /// </summary>
        protected IDebugInformationFactory DebugInformationFactory
        {
            get
            {
                return this.m_DebugStatusRecalculatorFLDContext.DebugInformationFactory;
            }
        }

        /// <summary>
        /// The current Age of the FLD rung to recalculate
        /// </summary>
        public int NetworkAge
        {
            get
            {
                return this.m_DebugStatusRecalculatorFLDContext.NetworkAge;
            }
            set
            {
                // The age is stored in the shared context, so it is visible to every recalculator
                // using that context.
                this.m_DebugStatusRecalculatorFLDContext.NetworkAge = value;
            }
        }

        #endregion Properties

        #region Functions

        #region Boxes

        /// <summary>
        ///  Compare is recalculated with the code for the FldContact.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcCompare(DebugInformationPartV12_0 recalculationPart)
        {
            // CalcCompare is recalculated with the code for the FLDContact:
            return CalcContact(recalculationPart);
        }

        /// <summary>
        /// Recalculates a contact in forward and backward direction.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcContact(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            int wireChanged = 0;

            // The line-in pin is found through the part attributes rather than a fixed pin name,
            // unlike the LOUT pin below.
            DebugInformationConnectionV12_0 inCon = recalculationPart.GetRecalculationConnection(((IHasKey<IFLDPartConnectionInternalUId>)recalculationPart.GetLineInPin(recalculationPart.PartAttributes)).UId);

            // Line Out Connection
            DebugInformationConnectionV12_0 outCon = recalculationPart.GetRecalculationConnection(PinNames.LOUT);

            // Contact is not Initialized with any value
            DebugInformationConnectionV12_0 contInit = recalculationPart.GetRecalculationConnection(PinNames.Contact);

            // Try to determine status of box first
            int age;
            bool abortRecalculation = false;
            // The derived class may already settle the box status here or veto the whole
            // recalculation. When it vetoes, no wire of this part is touched and 0 is returned.
            wireChanged += this.EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);
            if (abortRecalculation)
            {
                // undefined Data, no Recalculation
                return 0;
            }

            // Try to set the contact value to the contact
            if (!recalculationPart.DebugStatusDetermined && contInit != null && contInit.RecalculationWire != null && contInit.DebugStatusDetermined)
            {
                IDebugValueRecalculateableV12_0 contDebugValue = contInit.GetWireStatusValue();
                if (contDebugValue != null)
                {
                    // Initialize contact with supplied contact value
                    recalculationPart.DebugValueStatus.SetCalcValue(contDebugValue);
                    recalculationPart.DebugStatusDetermined = true;
                    wireChanged++;
                }
            }

            if (DebugInformationConfig.RecalculateFldStatusForward)
            {

                // The output is written only while it is still unknown, so a value already known
                // is never overwritten.
                if (recalculationPart.DebugStatusDetermined && inCon != null && inCon.DebugStatusDetermined && outCon != null && !outCon.DebugStatusDetermined)
                {
                    // Box is/was Powerline...
                    if (this.IsLineInPinConnected(recalculationPart))
                    {
                        // Line in is connected (on the right side) - (FLD has left-to-right direction for powerlines)

                        IDebugValueRecalculateableV12_0 inLine = inCon.GetWireStatusValue();

                        if (inLine != null)
                        {
                            DebugInformationWireV12_0 outWire = outCon.RecalculationWire;

                            // Contacts whose status is only valid when no OR is involved are
                            // copied straight to the output. In KOP this is done only when
                            // IsDIValidForKop accepts the output wire's element.
                            if (recalculationPart.DebugValueStatus.StatusValidIfNoOR
                                && (recalculationPart.DebugInformationNet.ProgrammingLanguage != ProgrammingLanguage.KOP || this.IsDIValidForKop(outWire.FldDIElementClassic)))
                            {
                                // Special Handling for Compares followed by coils in KOP
                                if (!((DebugValueFldValidIfNoOR)recalculationPart.DebugValueStatus).OrValueBool)
                                {
                                    outCon.SetWireStatusValue(recalculationPart.DebugValueStatus);
                                    wireChanged++;
                                }

                                // Otherwise nothing to do - will be or-ed with constant
                            }
                            else
                            {
                                int rawValue = recalculationPart.DebugValueStatus.RawValueInteger;

                                // Powerline: the or-ed INPUT_STATUS of inLine and the recalculated
                                // status of the contact represent the status of the powerline.
                                outCon.SetWireStatusValue(inLine.RawValueInteger & rawValue, recalculationPart.DebugValueStatus.Age, recalculationPart.DebugValueStatus.JobFlags);
                                wireChanged++;
                            }
                        }
                    }
                    else
                    {
                        // Line in is not connected - we do not expect an powerline output pin on the right
                        // See 318320 [FLDiagram] Status für OUT-Pin/Wire boxhängender FLD-Elementen werden nicht explizit gesetzt (überflüssig??)
                        // We just mirror the pin values:
                        outCon.SetWireStatusValue(recalculationPart.DebugValueStatus);
                        wireChanged++;
                    }
                }

                // A false contact drives the output to 0 whatever the incoming line carries. This
                // lets the output be set even while inCon is still unknown.
                if (recalculationPart.DebugStatusDetermined && inCon != null && !inCon.DebugStatusDetermined && outCon != null && !outCon.DebugStatusDetermined && !recalculationPart.DebugValueStatus.RawValueBoolean)
                {
                    // If there is no status determined (Contact is not initialized) on inCon then 0 has to be 
                    // set on outCon because no reference is hanging on inCon.
                    outCon.SetWireStatusValue(0, recalculationPart.DebugValueStatus.Age, recalculationPart.DebugValueStatus.JobFlags);
                    wireChanged++;
                }
            }

            if (DebugInformationConfig.RecalculateFldStatusBackward)
            {
                // Only a true output wire identifies the contact. A true series output needs a
                // true contact, while a false output could come from either side.
                if (!recalculationPart.DebugStatusDetermined && outCon != null && outCon.RecalculationWire != null && outCon.DebugStatusDetermined)
                {
                    // If there is no information about the Box, but the out-wire is determined
                    // and the status is non-zero, we take that status for the actual box status value:
                    IDebugValueRecalculateableV12_0 streamValue = outCon.GetWireStatusValue();
                    if (streamValue != null && streamValue.RawValueBoolean)
                    {
                        recalculationPart.DebugValueStatus.SetCalcValue(streamValue);
                        recalculationPart.DebugStatusDetermined = true;
                        wireChanged++;
                    }
                }

                // The in-wire is filled only when the contact status is known and both wires
                // exist.
                if (recalculationPart.DebugStatusDetermined && inCon != null && inCon.RecalculationWire != null && !inCon.DebugStatusDetermined && outCon != null && outCon.RecalculationWire != null && outCon.DebugStatusDetermined)
                {
                    // If the in-wire is unknown but the out-wire is determined,
                    // try to take over the out-wire status for the in-wire:
                    IDebugValueRecalculateableV12_0 streamValue = outCon.GetWireStatusValue();
                    if (streamValue != null)
                    {
                        // A powerline input is assumed true (1) when the output status is known.
                        if (inCon.DebugInformationWire.Powerline)
                        {
                            inCon.SetWireStatusValue(1, streamValue.Age, streamValue.JobFlags);
                            wireChanged++;
                        }
                        else
                        {
                            // Both branches below copy the output onto the input only when the
                            // contact status is true. A true contact passes its input through
                            // unchanged.
                            if (contInit != null && contInit.Negated)
                            {
                                if (streamValue != null && recalculationPart.DebugValueStatus.RawValueBoolean)
                                {
                                    inCon.SetWireStatusValue(streamValue);
                                    wireChanged++;
                                }
                            }
                            else if (streamValue != null && recalculationPart.DebugValueStatus.RawValueBoolean)
                            {
                                inCon.SetWireStatusValue(streamValue);
                                wireChanged++;
                            }
                        }
                    }
                }
            }

            return wireChanged;
        }

        /// <summary>
        /// Try to re-calculate OR Box from all recalculateable connections.
        /// Or-Box Status is OUT-Pin if all inputs are known.
        /// Or is backward calculated from outputs otherwise.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns>Number of connections recalculated</returns>
        public int CalcOr(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Recalculated values count
            int recalculatedWires = 0;

            DebugInformationConnectionV12_0 outCon = recalculationPart.GetRecalculationConnection(PinNames.LOUT);

            // Try to determine status of box first
            int age;
            bool abortRecalculation = false;
            recalculatedWires += this.EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);
            if (abortRecalculation)
            {
                // undefined Data, no Recalculation
                return 0;
            }

            if (DebugInformationConfig.RecalculateFldStatusForward)
            {
                /* Try to determine debug value of box itself, if not already possible */
                if (!recalculationPart.DebugStatusDetermined)
                {
                    int statusValue = 0;
                    // These flags leave out BooleanLogic, unlike m_defaultDebugValueJobFlags,
                    // which CalcAnd uses.
                    DebugValueJobFlags jobFlags = DebugValueJobFlags.HaveIntegerValue | DebugValueJobFlags.Constant;

                    Boolean moreStatusToCome = true;

                    // all input connections MUST be known for this to work
                    foreach (DebugInformationConnectionV12_0 debugInformationConnection in recalculationPart.RecalculationConnections)
                    {
                        if (debugInformationConnection.Pin.Dir == PinDirection.IN)
                        {
                            // do not tinker with raw status variable before all inputs
                            // are determined. This way, we got an exact outcome.
                            moreStatusToCome &= debugInformationConnection.DebugStatusDetermined;
                            if (debugInformationConnection.DebugStatusDetermined)
                            {
                                IDebugValueRecalculateableV12_0 analogValueForBox = debugInformationConnection.GetWireStatusValue();
                                // age starts as the value returned by
                                // EvaluateDebugValueForBoxStatus and rises to the newest age among
                                // the inputs.
                                if (analogValueForBox.Age > age)
                                {
                                    age = analogValueForBox.Age;
                                }

                                statusValue |= analogValueForBox.RawValueInteger;
                                
                                // For OR a non-zero input decides the result even if other inputs
                                // are still unknown. moreStatusToCome is forced to true so the box
                                // is set from this partial OR.
                                if (statusValue != 0)
                                {
                                    // for Or, any value recalculated to non-zero
                                    // yields the result - no further status recalculation
                                    // is needed
                                    moreStatusToCome = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (moreStatusToCome)
                    {
                        // Box status for Or is or-ed of all input signal statuses
                        recalculationPart.DebugValueStatus.SetCalcValue(statusValue, age, jobFlags);
                        recalculationPart.DebugStatusDetermined = true;
                    }
                }

                // now, with the box status known, try to figure out the output wire status:
                recalculatedWires += this.SetOutWireToBoxStatus(recalculationPart);
            }

            if (DebugInformationConfig.RecalculateFldStatusBackward)
            {
                // Backward derivation runs only when the forward pass left the box undetermined
                // and the output wire is known.
                if (!recalculationPart.DebugStatusDetermined && outCon != null && outCon.DebugStatusDetermined && outCon.RecalculationWire != null)
                {
                    // take status of output wire to be the status of the box itself
                    IDebugValueRecalculateableV12_0 wireDebugValue = outCon.GetWireStatusValue();
                    recalculationPart.DebugValueStatus.SetCalcValue(wireDebugValue);
                    recalculationPart.DebugStatusDetermined = true;
                    recalculatedWires++;

                    // A false OR output proves every input was false. A true output proves nothing
                    // about any single input, so the inputs stay unknown in that case.
                    if (wireDebugValue.RawValueBoolean == false)
                    {
                        // Output wire is false. Assume all input wires give same status
                        foreach (DebugInformationConnectionV12_0 debugInformationConnection in recalculationPart.RecalculationConnections)
                        {
                            if (debugInformationConnection.Pin.Dir == PinDirection.IN)
                            {
                                // The input wire is looked up by the connection UId through the
                                // part, not taken from
                                // debugInformationConnection.RecalculationWire.
                                DebugInformationWireV12_0 wireInfo2 = recalculationPart.GetRecalculationWire(debugInformationConnection.UId);

                                Boolean wireValue = wireDebugValue.RawValueBoolean;
                                // A negated input is false at the OR, so its wire must carry true.
                                if (debugInformationConnection.Negated)
                                {
                                    // this one is 'reversed', so reverse the wire status again
                                    wireValue = !wireValue;
                                }

                                wireInfo2.DebugValueStatus.SetCalcValue(wireValue ? 1 : 0, wireDebugValue.Age, wireDebugValue.JobFlags);
                                wireInfo2.DebugStatusDetermined = true;
                                recalculatedWires++;
                            }
                        }
                    }
                }
            }
            
            return recalculatedWires;
        }

        /// <summary>
        /// Try to re-calculate AND Box from all recalculateable connections.
        /// And-Box Status is OUT-Pin if all inputs are known or one input is zero.
        /// And is backward calculated from outputs otherwise.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns>Number of connections recalculated</returns>
        public int CalcAnd(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Recalculated values count
            int recalculatedWires = 0;

            DebugInformationConnectionV12_0 outCon = recalculationPart.GetRecalculationConnection(PinNames.LOUT);

            // Try to determine status of box first
            int age;
            bool abortRecalculation = false;
            recalculatedWires += this.EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);
            if (abortRecalculation)
            {
                // undefined Data, no Recalculation
                return 0;
            }

            if (DebugInformationConfig.RecalculateFldStatusForward)
            {
                // Try to determine debug value of box itself, if not already possible
                if (!recalculationPart.DebugStatusDetermined)
                {
                    // 1 is the neutral start value for a bitwise AND. With no input processed the
                    // AND stays 1.
                    int statusValue = 1;
                    DebugValueJobFlags jobFlags = m_defaultDebugValueJobFlags;

                    Boolean moreStatusToCome = true;

                    // all input connections must be known, unless one of them is zero
                    foreach (DebugInformationConnectionV12_0 debugInformationConnection in recalculationPart.RecalculationConnections)
                    {
                        if (debugInformationConnection.Pin.Dir == PinDirection.IN)
                        {
                            moreStatusToCome &= debugInformationConnection.DebugStatusDetermined;
                            if (debugInformationConnection.DebugStatusDetermined)
                            {
                                IDebugValueRecalculateableV12_0 analogValueForBox = debugInformationConnection.GetWireStatusValue();
                                if (analogValueForBox.Age > age)
                                {
                                    age = analogValueForBox.Age;
                                }

                                statusValue &= analogValueForBox.RawValueInteger;

                                // For AND a zero input decides the result even if other inputs are
                                // still unknown. moreStatusToCome is forced to true so the box is
                                // set to 0.
                                if (statusValue == 0)
                                {
                                    // for And, any value recalculated to zero
                                    // yields the result
                                    moreStatusToCome = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (moreStatusToCome)
                    {
                        // Box status for And is and-ed of all input signal statuses
                        recalculationPart.DebugValueStatus.SetCalcValue(statusValue, age, jobFlags);
                        recalculationPart.DebugStatusDetermined = true;
                    }
                }

                // now, with the box status known, try to figure out the output wire status:
                recalculatedWires += this.SetOutWireToBoxStatus(recalculationPart);
            }

            if (DebugInformationConfig.RecalculateFldStatusBackward)
            {
                if (!recalculationPart.DebugStatusDetermined && outCon != null && outCon.DebugStatusDetermined && outCon.RecalculationWire != null)
                {
                    // take status of output wire to be the status of the box itself
                    IDebugValueRecalculateableV12_0 wireDebugValue = outCon.GetWireStatusValue();
                    recalculationPart.DebugValueStatus.SetCalcValue(wireDebugValue);
                    recalculationPart.DebugStatusDetermined = true;
                    recalculatedWires++;

                    // A true AND output proves every input was true. A false output does not say
                    // which input was false, so the inputs stay unknown then.
                    if (wireDebugValue.RawValueBoolean)
                    {
                        // Output wire is true. All input wires must give the same status
                        foreach (DebugInformationConnectionV12_0 debugInformationConnection in recalculationPart.RecalculationConnections)
                        {
                            if (debugInformationConnection.Pin.Dir == PinDirection.IN)
                            {
                                DebugInformationWireV12_0 inputWire = debugInformationConnection.RecalculationWire;

                                Boolean wireValue = wireDebugValue.RawValueBoolean;
                                // A negated input is true at the AND, so its wire must carry
                                // false.
                                if (debugInformationConnection.Negated)
                                {
                                    // this one is 'reversed', so reverse the wire status again
                                    wireValue = !wireValue;
                                }

                                inputWire.DebugValueStatus.SetCalcValue(wireValue ? 1 : 0, wireDebugValue.Age, wireDebugValue.JobFlags);
                                inputWire.DebugStatusDetermined = true;
                                recalculatedWires++;
                            }
                        }
                    }
                }
            }

            return recalculatedWires;
        }

        /// <summary>
        ///  CalcXor is recalculated:
        /// OUT = == 1 iff number of '1' in inputs is uneven.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcXor(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Recalculated values count
            int recalculatedWires = 0;

            DebugInformationConnectionV12_0 outCon = recalculationPart.GetRecalculationConnection(PinNames.LOUT);

            // Try to determine status of box first
            int age;
            bool abortRecalculation = false;
            recalculatedWires += this.EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);
            if (abortRecalculation)
            {
                // undefined Data, no Recalculation
                return 0;
            }

            if (DebugInformationConfig.RecalculateFldStatusForward)
            {
                /* Try to determine debug value of box itself, if not already possible */
                if (!recalculationPart.DebugStatusDetermined)
                {
                    int statusValue = 0;
                    DebugValueJobFlags jobFlags = DebugValueJobFlags.HaveIntegerValue | DebugValueJobFlags.Constant;

                    Boolean moreStatusToCome = true;

                    // all input pins MUST be known for this to work
                    foreach (DebugInformationConnectionV12_0 debugInformationConnection in recalculationPart.RecalculationConnections)
                    {
                        if (debugInformationConnection.Pin.Dir == PinDirection.IN)
                        {
                            moreStatusToCome &= debugInformationConnection.DebugStatusDetermined;
                            if (debugInformationConnection.DebugStatusDetermined)
                            {
                                IDebugValueRecalculateableV12_0 analogValueForBox = debugInformationConnection.GetWireStatusValue();
                                if (analogValueForBox.Age > age)
                                {
                                    age = analogValueForBox.Age;
                                }

                                // A bitwise XOR over 0/1 raw values gives the parity of the true
                                // inputs. Inputs 1, 1, 1 give 1 and inputs 1, 1 give 0.
                                statusValue ^= analogValueForBox.RawValueInteger;
                            }
                        }
                    }

                    // Every input must be known for XOR, because no single input value decides the
                    // result.
                    if (moreStatusToCome)
                    {
                        // Box status for Xor is true if number of inputs with true is uneven
                        recalculationPart.DebugValueStatus.SetCalcValue(statusValue, age, jobFlags);
                        recalculationPart.DebugStatusDetermined = true;
                        recalculatedWires++;
                    }
                }

                // now, with the box status known, try to figure out the output wire status:
                recalculatedWires += this.SetOutWireToBoxStatus(recalculationPart);
            }

            if (DebugInformationConfig.RecalculateFldStatusBackward)
            {
                if (!recalculationPart.DebugStatusDetermined && outCon != null && outCon.DebugStatusDetermined && outCon.RecalculationWire != null)
                {
                    // take status of output wire to be the status of the box itself
                    IDebugValueRecalculateableV12_0 compareBoxDebugValue = outCon.GetWireStatusValue();
                    recalculationPart.DebugValueStatus.SetCalcValue(compareBoxDebugValue);
                    recalculationPart.DebugStatusDetermined = true;
                    recalculatedWires++;
                }

                // This runs whether the box status came from the forward pass or from the block
                // just above, as long as the output wire is known.
                if (recalculationPart.DebugStatusDetermined && outCon != null && outCon.DebugStatusDetermined)
                {
                    // Check if number of true inputs + output status = uneven
                    int numberOfInputsWithTrue = 0;

                    Boolean moreStatusToCome = false;
                    DebugInformationConnectionV12_0 unknownInputN = null;

                    IDebugValueRecalculateableV12_0 compareBoxDebugValue = outCon.GetWireStatusValue();

                    foreach (DebugInformationConnectionV12_0 debugInformationConnection in recalculationPart.RecalculationConnections)
                    {
                        if (debugInformationConnection.Pin.Dir == PinDirection.IN)
                        {
                            if (debugInformationConnection.RecalculationWire.DebugStatusDetermined)
                            {
                                // A negated pin counts the opposite of its wire value, so a false
                                // wire on a negated pin counts as one true input.
                                if (debugInformationConnection.RecalculationWire.DebugValueStatus.RawValueBoolean ^ debugInformationConnection.Negated)
                                {
                                    numberOfInputsWithTrue++;
                                }
                            }
                            else
                            {
                                // Backward parity only works with exactly one unknown input. The
                                // first unknown is remembered and a second one stops the search.
                                if (unknownInputN == null)
                                {
                                    unknownInputN = debugInformationConnection;
                                }
                                else
                                {
                                    // More than one incoming wire not determined - no backward recalculation possible
                                    moreStatusToCome = true;
                                    break;
                                }
                            }
                        }
                    }

                    // With no unknown input nothing needs filling. With two or more unknowns
                    // moreStatusToCome is set and the inputs cannot be solved.
                    if ((!moreStatusToCome) && (unknownInputN != null))
                    {
                        Boolean calculatedInputValue = numberOfInputsWithTrue % 2 == 0; // if even, inputN needs to be 1
                        // if even and out is true inputN needs to be 1; if uneven and out is false, inputN needs to be 1
                        int value = compareBoxDebugValue.RawValueBoolean && calculatedInputValue || (!compareBoxDebugValue.RawValueBoolean && !calculatedInputValue) ? unknownInputN.Negated ? 0 : 1 : unknownInputN.Negated ? 1 : 0;

                        DebugInformationWireV12_0 wireInfo2 = unknownInputN.RecalculationWire;
                        wireInfo2.DebugValueStatus.SetCalcValue(value, compareBoxDebugValue.Age, compareBoxDebugValue.JobFlags);
                        wireInfo2.DebugStatusDetermined = true;
                        recalculatedWires++;
                    }
                }
            }

            return recalculatedWires;
        }

        /// <summary>
        /// Recalculate a coil only in forward direction.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns>Number of connections recalculated.</returns>
        public int CalcCoilForwardOnly(DebugInformationPartV12_0 recalculationPart)
        {
            return this.CalcCoil(recalculationPart, true, false);
        }

        /// <summary>
        /// (Re-)Calculate a coil in forward and backward direction.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns>Number of connections recalculated.</returns>
        public int CalcCoil(DebugInformationPartV12_0 recalculationPart)
        {
            return this.CalcCoil(recalculationPart, true, true);
        }

        /// <summary>
        ///  Min is calculated with the code for the enable output (ENO).
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcMin(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // The null check runs here before delegating to CalcEno.
            return this.CalcEno(recalculationPart);
        }

        /// <summary>
        /// MCR_CLOSE is recalculated with the code for the Move box.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcMcrClose(DebugInformationPartV12_0 recalculationPart)
        {
            // MCR_CLOSE is recalculated by the code for the Move box:
            return this.CalcMove(recalculationPart);
        }

        /// <summary>
        /// LEFT is a mandatory TextBox in FBD-pages. It must be recalculated
        /// to have the status of incoming wires (normally a powerwire) without
        /// adding additional info (like castings).
        /// LEFT has no implementation in this base class.
        /// Implementing classes can and will change its behavior and code.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns>Number of connections recalculated</returns>
        public virtual int CalcLeft(DebugInformationPartV12_0 recalculationPart)
        {
            // marked as virtual: implementing classes will change behaviour!

            // This base class has no implementation.
            return 0;
        }

        /// <summary>
        /// Recalculation of Counters
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcClassicCounter(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Recalculated values count
            int recalculatedWires = 0;

            int age;

            bool abortRecalculation = false;
            recalculatedWires += this.EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);
            if (abortRecalculation)
            {
                // undefined Data, no Recalculation
                return 0;
            }

            // Get Status of Counter Variable and set its representation format
            DebugInformationReferenceV12_0 counterDIRef = recalculationPart.GetRecalculationReference(PinNames.CV);
            if (counterDIRef != null)
            {
                // The reference is looked up a second time by its UId before its display format is
                // changed.
                DebugInformationReferenceV12_0 counterDIRef2 = recalculationPart.GetRecalculationReference(counterDIRef.UId);
                if (counterDIRef2.DebugValueStatus != null && counterDIRef2.DebugValueStatus.DataAddress != null)
                {
                    // The counter value is shown as a decimal counter. Only the display format
                    // changes, not the value.
                    counterDIRef2.DebugValueStatus.DataAddress.DefaultFormat = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.DecCounter;
                }
            }

            return recalculatedWires;
        }

        /// <summary>
        /// Recalculation of Timers
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcClassicTimer(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Recalculated values count
            int recalculatedWires = 0;

            int age;

            bool abortRecalculation = false;
            recalculatedWires += this.EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);
            if (abortRecalculation)
            {
                // undefined Data, no Recalculation
                return 0;
            }

            // Get Status of BI Variable and set its representation format
            DebugInformationReferenceV12_0 counterDIRef = recalculationPart.GetRecalculationReference(PinNames.BI);
            if (counterDIRef != null)
            {
                DebugInformationReferenceV12_0 counterDIRef2 = recalculationPart.GetRecalculationReference(counterDIRef.UId);
                if (counterDIRef2.DebugValueStatus != null && counterDIRef2.DebugValueStatus.DataAddress != null)
                {
                    // BI, TV and R are all set to the S5 time format, each only when the reference
                    // has a data address.
                    counterDIRef2.DebugValueStatus.DataAddress.DefaultFormat = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.S5Time;
                }
            }

            // Get Debug Status of Dual Times Variables and set their representation format
            DebugInformationReferenceV12_0 dualTimeDIRef = recalculationPart.GetRecalculationReference(PinNames.TV);
            if (dualTimeDIRef != null)
            {
                DebugInformationReferenceV12_0 dualTimeDIRef2 = recalculationPart.GetRecalculationReference(dualTimeDIRef.UId);
                if (dualTimeDIRef2.DebugValueStatus != null && dualTimeDIRef2.DebugValueStatus.DataAddress != null)
                {
                    dualTimeDIRef2.DebugValueStatus.DataAddress.DefaultFormat = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.S5Time;
                }
            }
            dualTimeDIRef = recalculationPart.GetRecalculationReference(PinNames.R);
            if (dualTimeDIRef != null)
            {
                DebugInformationReferenceV12_0 dualTimeDIRef2 = recalculationPart.GetRecalculationReference(dualTimeDIRef.UId);
                if (dualTimeDIRef2.DebugValueStatus != null && dualTimeDIRef2.DebugValueStatus.DataAddress != null)
                {
                    dualTimeDIRef2.DebugValueStatus.DataAddress.DefaultFormat = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.S5Time;
                }
            }

            return recalculatedWires;
        }

        /// <summary>
        /// Recalculation of Counters
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcIECCounter(DebugInformationPartV12_0 recalculationPart)
        {
            // IEC counters are recalculated with the code for the IEC timers:
            return this.CalcIECTimer(recalculationPart);
            
        }

        /// <summary>
        /// Recalculation of IEC Timers
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public int CalcIECTimer(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            // Recalculated values count
            int recalculatedWires = 0;

            int age;

            bool abortRecalculation = false;
            recalculatedWires += this.EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);
            if (abortRecalculation)
            {
                // undefined Data, no Recalculation
                return 0;
            }

            // take status of the box itself to be the status of the output wire
            recalculatedWires += this.SetOutWireToBoxStatus(recalculationPart);

            return recalculatedWires;
        }

        /// <summary>
        /// Status recalculation for accmulators and variables created in FBD-networks in the booksection of a code block.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <param name="abortRecalculation">
        /// <c>true</c> if no status can be recalculated or all stati are already determined.
        /// </param>
        /// <returns>Number of stati that changed</returns>
        public int CalcStatus(Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0.DebugInformationPartV12_0 recalculationPart, out bool abortRecalculation)
        {
            if (recalculationPart == null)
                throw new ArgumentNullException("recalculationPart");

            int wireChanged = 0;

            abortRecalculation = false;

            // Check if recalculation environment can recalculate the status of this popup with
            // declaration information (ACC-, Status- and Variable-Box)
            if (recalculationPart.DebugValueStatus == null)
            {
                abortRecalculation = true;
                return wireChanged;
            }

            // check if status is determined. If a connection inside of the recalculationPart
            // has no determined status, the recalculationPart is NOT determined.
            bool statusOfthisPartDetermined = recalculationPart.DebugStatusDetermined;

            // change access to LoadCondition or LoadResult to get immediat values
            foreach (DebugInformationConnectionV12_0 recalcConnection in recalculationPart.RecalculationConnections)
            {
                // Each connection is evaluated from its wire and operand before the part status is
                // decided.
                this.CalcStatusOfConnection(recalcConnection);
                statusOfthisPartDetermined &= recalcConnection.DebugStatusDetermined;
            }

            // Status is determined with current status of parent connections.
            if (statusOfthisPartDetermined)
            {
                // nothing changed
                abortRecalculation = true;
                return wireChanged;
            }

            return wireChanged;
        }

        /// <summary>
        /// (Re-)Calculate a coil in the requested directions.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <param name="canCalculateForward">recalculate in forward direction</param>
        /// <param name="canCalculateBackward">recalculate in backward direction</param>
        /// <returns>Number of connections recalculated.</returns>
        private int CalcCoil(DebugInformationPartV12_0 recalculationPart, bool canCalculateForward, bool canCalculateBackward)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            int recalculatedWires = 0;

            DebugInformationConnectionV12_0 inCon = recalculationPart.GetRecalculationConnection(PinNames.LIN);
            DebugInformationConnectionV12_0 outCon = recalculationPart.GetRecalculationConnection(PinNames.LOUT);
            DebugInformationConnectionV12_0 contInit = recalculationPart.GetRecalculationConnection(PinNames.Contact);

            // Try to determine status of box first
            int age;
            bool abortRecalculation = false;
            recalculatedWires += this.EvaluateDebugValueForBoxStatus(recalculationPart, out age, out abortRecalculation);
            if (abortRecalculation)
            {
                // undefined Data, no Recalculation
                return 0;
            }

            if (canCalculateForward && DebugInformationConfig.RecalculateFldStatusForward)
            {
                // Take the status of the incoming line as coil status
                if (!recalculationPart.DebugStatusDetermined && inCon != null && inCon.DebugStatusDetermined)
                {
                    IDebugValueRecalculateableV12_0 inValue = inCon.GetWireStatusValue();
                    if (inValue != null)
                    {
                        if (contInit != null && contInit.Negated)
                        {
                            // A negated coil operand inverts the incoming line. Raw 0 or a
                            // negative value gives 1, and any positive value gives 0.
                            recalculationPart.DebugValueStatus.SetCalcValue(inValue.RawValueInteger <= 0 ? 1 : 0, inValue.Age, inValue.JobFlags);
                        }
                        else
                        {
                            recalculationPart.DebugValueStatus.SetCalcValue(inValue);
                        }

                        recalculationPart.DebugStatusDetermined = true;
                        recalculatedWires++;
                    }
                }

                // Otherwise take the status of the coil operand
                if (!recalculationPart.DebugStatusDetermined && contInit != null && contInit.DebugStatusDetermined && contInit.RecalculationWire != null)
                {
                    IDebugValueRecalculateableV12_0 operandValue = contInit.RecalculationWire.DebugValueStatus;
                    if (operandValue != null)
                    {
                        recalculationPart.DebugValueStatus.SetCalcValue(operandValue);
                        recalculationPart.DebugStatusDetermined = true;
                        recalculatedWires++;
                    }
                }

                // Pass the coil status on to the outgoing line
                if (recalculationPart.DebugStatusDetermined && recalculationPart.DebugValueStatus != null && outCon != null && outCon.RecalculationWire != null && !outCon.DebugStatusDetermined)
                {
                    int outValue = recalculationPart.DebugValueStatus.RawValueInteger;
                    // The output is inverted only when exactly one of the out pin and the coil
                    // operand is negated. Two negations cancel each other out.
                    if (outCon.Negated ^ (contInit != null && contInit.Negated))
                    {
                        outValue = outValue == 0 ? 1 : 0;
                    }

                    DebugInformationWireV12_0 outWire = recalculationPart.GetRecalculationWire(outCon.RecalculationWire.UId);
                    // The wire always gets the default boolean flags rather than the flags of the
                    // coil value.
                    outWire.DebugValueStatus.SetCalcValue(outValue, recalculationPart.DebugValueStatus.Age, m_defaultDebugValueJobFlags);
                    outWire.DebugStatusDetermined = true;
                    // Both the wire and the connection are marked, so SetOutWireToBoxStatus below
                    // finds the output already determined and skips it, unless GetOutPinID names a
                    // different pin.
                    outCon.DebugStatusDetermined = true;
                    recalculatedWires++;
                }

                recalculatedWires += this.SetOutWireToBoxStatus(recalculationPart);
            }

            if (canCalculateBackward && DebugInformationConfig.RecalculateFldStatusBackward)
            {
                // Take the status of the outgoing line as coil status
                if (!recalculationPart.DebugStatusDetermined && recalculationPart.DebugValueStatus != null && outCon != null && outCon.RecalculationWire != null && outCon.DebugStatusDetermined)
                {
                    IDebugValueRecalculateableV12_0 outWireValue = outCon.RecalculationWire.DebugValueStatus;
                    int boxValue = outWireValue.RawValueInteger;
                    // This is the same negation rule as in the forward pass, applied in reverse to
                    // get the coil value from the outgoing line.
                    if (outCon.Negated ^ (contInit != null && contInit.Negated))
                    {
                        boxValue = boxValue == 0 ? 1 : 0;
                    }

                    recalculationPart.DebugValueStatus.SetCalcValue(boxValue, outWireValue.Age, outWireValue.JobFlags);
                    recalculationPart.DebugStatusDetermined = true;
                    recalculatedWires++;
                }

                // Pass the coil status back to the incoming line
                if (recalculationPart.DebugStatusDetermined && inCon != null && !inCon.DebugStatusDetermined)
                {
                    int coilValue;
                    if (contInit != null && contInit.Negated)
                    {
                        // First remove the operand negation to get the value on the line, then
                        // apply the in-pin negation.
                        coilValue = recalculationPart.DebugValueStatus.RawValueInteger == 0 ? 1 : 0;
                    }
                    else
                    {
                        coilValue = recalculationPart.DebugValueStatus.RawValueInteger;
                    }

                    int inValue;
                    if (inCon.Negated)
                    {
                        // Any coil value other than 1 is treated as false here, so 0 gives 1 and 1
                        // gives 0.
                        inValue = coilValue != 1 ? 1 : 0;
                    }
                    else
                    {
                        inValue = coilValue;
                    }

                    // inCon.RecalculationWire is not checked for null before use here.
                    DebugInformationWireV12_0 inWire = inCon.RecalculationWire;
                    inWire.DebugValueStatus.SetCalcValue(inValue, recalculationPart.DebugValueStatus.Age, m_defaultDebugValueJobFlags);
                    inWire.DebugStatusDetermined = true;
                    recalculatedWires++;
                }
            }

            return recalculatedWires;
        }

        #endregion Boxes

        #region Coils and triggers

        /// <summary>
        /// Recalculates a set coil.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcSetCoil(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a reset coil of an IEC timer.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcResetIECTimerCoil(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a coil calling a function.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcFcCoil(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a return coil with true or false.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcReturnTrueOrFalseCoil(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a return coil with a value.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcReturnValueCoil(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates an inverting box.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcNeg(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a box for a negative edge.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcNegativeTriggerBox(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a box for a positive edge.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcPositiveTriggerBox(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a coil for a negative edge.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcNegativeTriggerCoil(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a coil for a positive edge.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcPositiveTriggerCoil(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a contact for a negative edge.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcNegativeTriggerContact(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a contact for a positive edge.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcPositiveTriggerContact(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a box that does not change the result of logic operation.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcBoxThatDoesNotChangeTheRLO(DebugInformationPartV12_0 recalculationPart);

        #endregion Coils and triggers

        #region Data blocks and status bits

        /// <summary>
        /// Recalculates the opening of a data block.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcOpenDB(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates the opening of an instance data block.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcOpenDI(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates an OK check.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcOK(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a NOT_OK check.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcNotOK(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a range check.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcRange(DebugInformationPartV12_0 recalculationPart);

        #endregion Data blocks and status bits

        #region TFBs

        /// <summary>
        /// A MUX-Box returns a value according to the status of different inputs.
        /// </summary>
        /// <param name="recalculationPart">Recalculationpart of this MUX</param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcMux(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// A SWITCH-Box returns a value according to the status of different inputs.
        /// </summary>
        /// <param name="recalculationPart">Recalculationpart of this SWITCH</param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcSwitch(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// A FIELD_WRITE-Box returns a value according to the status of its masked input.
        /// </summary>
        /// <param name="recalculationPart">Recalculationpart of this FIELD_WRITE</param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcFieldWrite(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// A FIELD_READ-Box returns a value according to the status of its masked input.
        /// </summary>
        /// <param name="recalculationPart">Recalculationpart of this FIELD_READ</param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcFieldRead(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// (Re-)Calculates a JumpNegated-Box.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns>Number of connections recalculated.</returns>
        public abstract int CalcJumpNegated(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// (Re-)Calculates a Jump-Box.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns>Number of connections recalculated</returns>
        public abstract int CalcJump(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a NOT.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcNot(DebugInformationPartV12_0 recalculationPart);

        #endregion TFBs

        #region Select

        /// <summary>
        /// Recalculates a SCALE box.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcScale(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Recalculates a NORM_X box.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcNormalize(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Sets the Moves and Controlls the DebugValue of the EN connection
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcMove(DebugInformationPartV12_0 recalculationPart);

        #endregion Select

        #region Math

        /// <summary>
        /// Recalculates a serialize move box.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcSMove(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Expt modifies an BigInt to its power.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcExpt(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Return one of three values regarding to a given value.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcLimit(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Round
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcRound(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Ceil
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcCeil(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Floor
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcFloor(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Trunc
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcTrunc(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Converts the current value
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcConvert(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Converts a time value
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcTimeConvert(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Converts a string value
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcS_Conv(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Inv
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcInv(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Inc
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcInc(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Dec
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcDec(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Encode
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcEnco(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Mul
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcMul(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcAdd(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Sub
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcSub(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Div
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcDiv(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Abs
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcAbs(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Mod
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcMod(DebugInformationPartV12_0 recalculationPart);

        #endregion Math

        #region Time

        /// <summary>
        /// T_ADD
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcT_Add(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// T_SUB
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcT_Sub(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// T_DIFF
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcT_Diff(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// T_COMBINE
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcT_Combine(DebugInformationPartV12_0 recalculationPart);

        #endregion Time

        #region Strings

        /// <summary>
        /// Len
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcLen(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Concat
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcConcat(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Mid
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcMid(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcDelete(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcInsert(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Replace
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcReplace(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Find
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcFind(DebugInformationPartV12_0 recalculationPart);

        #endregion Strings

        #region Arith

        /// <summary>
        /// Handling of Enable (EN) and third (ENO) Connection in math boxes.
        /// </summary>
        /// <param name="recalculationPart">the recalculation Part</param>
        /// <returns>Number of recalculated connections</returns>
        public abstract int CalcEno(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Some boxes can not be recalculateated in debug without evaluating code. Because of that
        /// we or the status of the ENO to the status of the EN.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of recalculated connections</returns>
        public abstract int CalcEnoForNotRecalculateableBoxes(DebugInformationPartV12_0 recalculationPart);

        /// <summary>
        /// Sets ENO to the status of the box if the status was already calculated
        /// or the other way around.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcEnoForRealOutput(DebugInformationPartV12_0 recalculationPart);

        #endregion Arith

        #region recalc of old libraries

        /// <summary>
        /// JUMP_LIST has been part of the old GG_Branch library.
        /// </summary>
        /// <param name="recalculationPart"></param>
        /// <returns>Number of stati that changed</returns>
        public abstract int CalcJumpList(DebugInformationPartV12_0 recalculationPart);

        #endregion recalc of old libraries

        #region Helpers

        #region Status of connections

        /// <summary>
        /// Determines the status of a connection from the status of its wire.
        /// </summary>
        /// <param name="recalcConnection">connection to check</param>
        private void CalcStatusOfConnection(DebugInformationConnectionV12_0 recalcConnection)
        {
            // A connection with no wire counts as determined, so it never keeps its part
            // undetermined.
            if (recalcConnection.RecalculationWire == null)
            {
                // nothing connected - nothing to determine
                recalcConnection.DebugStatusDetermined = true;
                return;
            }

            DebugInformationWireV12_0 recalcWire = recalcConnection.RecalculationWire;
            // This only skips work when both the connection and the wire are already determined.
            // Otherwise the connection takes the wire state after evaluation.
            if (recalcConnection.DebugStatusDetermined && recalcWire.DebugStatusDetermined)
            {
                return;
            }

            this.CalcStatusOfWire(recalcWire);

            recalcConnection.DebugStatusDetermined = recalcWire.DebugStatusDetermined;
        }

        /// <summary>
        /// Determines the status of a wire from its own value, its operand or a powerline.
        /// </summary>
        /// <param name="recalcWire">wire to check</param>
        public void CalcStatusOfWire(DebugInformationWireV12_0 recalcWire)
        {
            if (recalcWire.DebugStatusDetermined)
            {
                return;
            }

            // A missing debug value is created first, because every following branch writes into
            // DebugValueStatus.
            if (recalcWire.DebugValueStatus == null)
            {
                recalcWire.DebugValueStatus = recalcWire.GetNewDebugValue(null, recalcWire.UId);
            }

            // A value that is already valid wins over operand and powerline derivation.
            if (recalcWire.DebugValueStatus.StatusValid)
            {
                recalcWire.DebugStatusDetermined = true;
                return;
            }

            if (recalcWire.HasOperand)
            {
                DebugInformationReferenceV12_0 operandReference = recalcWire.GetRecalculationReferenceFromWire();
                this.CalcStatusOfReference(operandReference);

                if (operandReference.DebugStatusDetermined)
                {
                    // 255 is used only as a placeholder type class when the reference has no
                    // operand, before the hardware-to-base type mapping is applied.
                    const int noTypeClass = 255;

                    IOperand operand = operandReference.Operand;
                    TypeClass baseType = operand != null ? operand.Type.TypeClass : (TypeClass)noTypeClass;
                    baseType = HWOperandTypeMapping.HWTypeToBaseType(baseType);

                    // Only these base types take over the status of their operand
                    int typeNumber = (int)baseType;
                    // Only operands whose mapped base type number falls in 1–2, 4–7 or 49–55 pass
                    // their value to the wire. For any other type the wire is determined with 0
                    // and age -1.
                    if ((typeNumber >= 1 && typeNumber <= 2) || (typeNumber >= 4 && typeNumber <= 7) || (typeNumber >= 49 && typeNumber <= 55))
                    {
                        recalcWire.DebugValueStatus.SetCalcValue(operandReference.DebugValueStatus);
                        recalcWire.DebugStatusDetermined = true;
                        return;
                    }

                    // The wire is still marked determined, so an operand of another type stops
                    // further attempts with a fixed 0.
                    recalcWire.DebugValueStatus.SetCalcValue(0L, -1, default(DebugValueJobFlags));
                    recalcWire.DebugStatusDetermined = true;
                    return;
                }
            }

            // A powerline has no value of its own. It is taken as 1 once any connected part is
            // determined, and it takes the age of the first such part in connection order.
            if (recalcWire.Powerline)
            {
                // A powerline is true as soon as one connected part has a determined status
                int age = -1;
                bool partDetermined = false;
                foreach (DebugInformationConnectionV12_0 connection in recalcWire.DebugInformationConnections)
                {
                    DebugInformationPartV12_0 connectedPart = connection.RecalculationPart;
                    if (connectedPart.DebugStatusDetermined && connectedPart.DebugValueStatus != null)
                    {
                        partDetermined = true;
                        age = connectedPart.DebugValueStatus.Age;
                        break;
                    }
                }

                if (partDetermined)
                {
                    recalcWire.DebugValueStatus.SetCalcValue(1L, age, DebugValueJobFlags.HaveIntegerValue | DebugValueJobFlags.Constant);
                    recalcWire.DebugStatusDetermined = true;
                    return;
                }
            }

            // The wire gets 0 with age -1 but stays undetermined, so a later pass can still
            // determine it.
            recalcWire.DebugValueStatus.SetCalcValue(0L, -1, default(DebugValueJobFlags));
        }

        /// <summary>
        /// Marks a reference as determined if its status is valid.
        /// </summary>
        /// <param name="recalcReference">reference to check</param>
        public void CalcStatusOfReference(DebugInformationReferenceV12_0 recalcReference)
        {
            // A reference without a debug value is left undetermined and is never marked here.
            if (recalcReference.DebugStatusDetermined || recalcReference.DebugValueStatus == null)
            {
                return;
            }

            if (recalcReference.DebugValueStatus.StatusValid)
            {
                recalcReference.DebugStatusDetermined = true;
            }
        }

        #endregion Status of connections

        #region General

        /// <summary>
        /// Gets the debug value of an enable connection, if it is already determined.
        /// </summary>
        /// <param name="en">the enable connection</param>
        /// <returns>the debug value or <c>null</c></returns>
        protected IDebugValueRecalculateableV12_0 GetDebugValueForEN(DebugInformationConnectionV12_0 en)
        {
            // A missing or undetermined enable connection yields null, not a false value.
            if (en == null)
            {
                return null;
            }

            IDebugValueRecalculateableV12_0 enValue = null;
            if (en.DebugStatusDetermined)
            {
                enValue = en.GetWireStatusValue();
            }

            return enValue;
        }

        /// <summary>
        /// Gets the debug value of an input parameter connected to a single reference.
        /// </summary>
        /// <param name="inCon">the input connection</param>
        /// <param name="inConstant">the constant connected to the input, if any</param>
        /// <returns>the debug value or <c>null</c></returns>
        protected IDebugValueRecalculateableV12_0 GetDebugValueForInParameter(DebugInformationConnectionV12_0 inCon, out IConstant inConstant)
        {
            inConstant = null;
            if (inCon == null)
            {
                return null;
            }

            IDebugValueRecalculateableV12_0 inValue = null;
            DebugInformationWireV12_0 inWire = inCon.RecalculationWire;
            // The input counts as fed by a single reference only when the wire has exactly two
            // ends and the first end is a reference.
            if (inWire != null && inWire.DebugInformationConnections.Length == 2 && inWire.DebugInformationConnections[0] is DebugInformationReferenceV12_0)
            {
                DebugInformationReferenceV12_0 inReference = (DebugInformationReferenceV12_0)inWire.DebugInformationConnections[0];
                inConstant = inReference.Ident as IConstant;

                if (inCon.DebugStatusDetermined)
                {
                    inValue = inCon.GetWireStatusValue();

                    // fall back to the value of the reference if the wire has no data source
                    if (inValue == null || inValue.DataSource == default(DebugValueFldDataSourceV12_0))
                    {
                        if (inReference.DebugValueStatus != null && inReference.DebugValueStatus.DataSource != default(DebugValueFldDataSourceV12_0))
                        {
                            inValue = inReference.DebugValueStatus;
                        }
                    }
                }
            }

            return inValue;
        }

        /// <summary>
        /// Checks whether all connections are determined or connected to a constant.
        /// </summary>
        /// <param name="inputConnections">connections to check</param>
        /// <returns><c>true</c> if all connections are determined</returns>
        protected bool CheckAllConnectionsAreDetermined(DebugInformationConnectionV12_0[] inputConnections)
        {
            bool allDetermined = true;
            if (inputConnections != null)
            {
                foreach (DebugInformationConnectionV12_0 inputConnection in inputConnections)
                {
                    // A null entry counts as undetermined. A null array counts as all determined.
                    if (inputConnection == null)
                    {
                        allDetermined = false;
                        break;
                    }

                    if (!inputConnection.DebugStatusDetermined)
                    {
                        // an undetermined connection is only accepted if a constant is connected
                        DebugInformationWireV12_0 inputWire = inputConnection.RecalculationWire;
                        DebugInformationReferenceV12_0 inputReference = null;
                        if (inputWire != null && inputWire.DebugInformationConnections.Length == 2)
                        {
                            inputReference = inputWire.DebugInformationConnections[0] as DebugInformationReferenceV12_0;
                        }

                        IConstant inputConstant = inputReference == null ? null : inputReference.Ident as IConstant;
                        if (inputConstant == null)
                        {
                            allDetermined = false;
                            break;
                        }
                    }
                }
            }

            return allDetermined;
        }

        /// <summary>
        /// Checks whether the line-in pin of a part is connected to another part or an operand.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns><c>true</c> if connected</returns>
        protected bool IsLineInPinConnected(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                return false;
            }

            DebugInformationConnectionV12_0 lineInConnection = recalculationPart.GetRecalculationConnection(((IHasKey<IFLDPartConnectionInternalUId>)recalculationPart.GetLineInPin(recalculationPart.PartAttributes)).UId);
            if (lineInConnection == null || lineInConnection.RecalculationWire == null)
            {
                return false;
            }

            DebugInformationWireV12_0 lineInWire = lineInConnection.RecalculationWire;
            // A powerline, or a wire with fewer than two ends, does not count as a real
            // connection.
            if (lineInWire.Powerline || lineInWire.DebugInformationConnections.Length < 2)
            {
                return false;
            }

            // More than two ends means a branch with at least one other source or sink, so the pin
            // counts as connected.
            if (lineInWire.DebugInformationConnections.Length > 2)
            {
                return true;
            }

            // For a two-end wire the first end decides. Another part's connection counts as
            // connected, and a reference counts only if it carries an identifier.
            if (lineInWire.DebugInformationConnections[0] is DebugInformationConnectionV12_0)
            {
                return true;
            }

            DebugInformationReferenceV12_0 lineInReference = lineInWire.DebugInformationConnections[0] as DebugInformationReferenceV12_0;
            return lineInReference != null && lineInReference.Ident != null;
        }

        /// <summary>
        /// Checks whether the EN pin of a part is connected to another part or an operand.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns><c>true</c> if connected</returns>
        protected bool IsEnConnected(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                return false;
            }

            DebugInformationConnectionV12_0 enConnection = recalculationPart.GetRecalculationConnection(PinNames.EN);
            if (enConnection == null || enConnection.RecalculationWire == null)
            {
                return false;
            }

            DebugInformationWireV12_0 enWire = enConnection.RecalculationWire;
            if (enWire.Powerline || enWire.DebugInformationConnections.Length < 2)
            {
                return false;
            }

            if (enWire.DebugInformationConnections.Length > 2)
            {
                return true;
            }

            if (enWire.DebugInformationConnections[0] is DebugInformationConnectionV12_0)
            {
                return true;
            }

            DebugInformationReferenceV12_0 enReference = enWire.DebugInformationConnections[0] as DebugInformationReferenceV12_0;
            return enReference != null && enReference.Ident != null;
        }

        /// <summary>
        /// Checks whether the ENO pin of a part is connected to another part or an operand.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns><c>true</c> if connected</returns>
        protected bool IsEnoConnected(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                return false;
            }

            DebugInformationConnectionV12_0 enoConnection = recalculationPart.GetRecalculationConnection(PinNames.ENO);
            if (enoConnection == null || enoConnection.RecalculationWire == null)
            {
                return false;
            }

            DebugInformationWireV12_0 enoWire = enoConnection.RecalculationWire;
            if (enoWire.Powerline || enoWire.DebugInformationConnections.Length < 2)
            {
                return false;
            }

            if (enoWire.DebugInformationConnections.Length > 2)
            {
                return true;
            }

            // For ENO the second end of the wire is checked, while line-in and EN check the first
            // end.
            if (enoWire.DebugInformationConnections[1] is DebugInformationConnectionV12_0)
            {
                return true;
            }

            DebugInformationReferenceV12_0 enoReference = enoWire.DebugInformationConnections[1] as DebugInformationReferenceV12_0;
            return enoReference != null && enoReference.Ident != null;
        }

        /// <summary>
        /// Sets the status of the output wire to the status of the box.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <returns>Number of connections recalculated.</returns>
        protected int SetOutWireToBoxStatus(DebugInformationPartV12_0 recalculationPart)
        {
            if (recalculationPart == null)
            {
                throw new ArgumentNullException("recalculationPart");
            }

            int recalculatedWires = 0;

            DebugInformationConnectionV12_0 outConnection = recalculationPart.GetRecalculationConnection(recalculationPart.GetOutPinID());
            // This writes only once. It needs a known box status and an output that is still
            // unknown, and it never overwrites a determined output.
            if (outConnection != null && !outConnection.DebugStatusDetermined && recalculationPart.DebugStatusDetermined && recalculationPart.DebugValueStatus != null)
            {
                IDebugValueRecalculateableV12_0 boxValue = recalculationPart.DebugValueStatus;
                // Only the raw integer and age are copied. The flags are reset to the default
                // boolean flags.
                outConnection.SetWireStatusValue(boxValue.RawValueInteger, boxValue.Age, m_defaultDebugValueJobFlags);
                outConnection.DebugStatusDetermined = true;
                recalculatedWires = 1;
            }

            return recalculatedWires;
        }

        #endregion General

        #region Jump

        protected abstract bool IsDIValidForKop(IDebugInformationCollectionKeyProvider diElement);

        #endregion Jump

        #region EvaluateDebugValueForBoxStatus

        /// <summary>
        /// Looks first for a valid <see cref="DebugValueFldValidIfNoOR"/> in the DebugValueStatus of part.
        /// </summary>
        /// <param name="recalculationPart">recalculation partition</param>
        /// <param name="age">age of the evaluated status</param>
        /// <param name="abortRecalculation">This recalculation can be canceled.</param>
        /// <returns>Number of connections recalculated.</returns>
        protected abstract int EvaluateDebugValueForBoxStatus(DebugInformationPartV12_0 recalculationPart, out int age, out bool abortRecalculation);

        #endregion EvaluateDebugValueForBoxStatus

        #endregion Helpers

        #endregion Functions
    }

    #endregion class DebugStatusRecalculatorFLDBaseV12_0
}
