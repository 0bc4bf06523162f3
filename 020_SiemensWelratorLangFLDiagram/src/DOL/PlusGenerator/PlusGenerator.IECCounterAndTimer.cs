using System;
using Siemens.Automation.Utilities.Exceptions;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Exceptions;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Variable;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.NotificationManager;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using SimaticLocations = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    // Collection of generators that work with the MC7+ generator. 
    internal static partial class PlusGenerator
    {
        #region Export 

        #region Graph_Supervision_Coil: Generate the complete coil statement for Graphs.

        /// <summary>
        /// Generates PLUS code for a graph supervision coil calls this->CheckBlockForError()[<see cref="GraphSupervisionCoilIn"/>,
        /// <see cref="GraphSupervisionCoilOpOnly"/>].
        /// Example: A [statement in] D [datablock]
        /// Graph in statements are always negated. Read source operand and invert rlo.
        /// The operand type is extracted from the source operand <see cref="IFLDPartConnection.AccessHelper"/>
        /// </summary>
        /// <param name="con">In connection of the coil <see cref="IFLDPartConnection"/></param>
        /// <param name="fragment">Mc7 fragment to force DebugRlo <see cref="IFLDPlusFragment"/></param>
        /// <exception cref="PlusGeneratorException">-1 scanning not possible</exception>
        public static void GraphSupervisionCoilIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // A null connection or fragment silently produces no code rather than an error.
            if (con == null)
                return;
            if (fragment == null)
                return;

            // This cast throws when the fragment is not an MC7+ fragment; the null checks above do
            // not cover that case.
            var plusFrag = (IFLDPlusFragment)fragment;
            // The input logic is generated first so the coil operator consumes the RLO it
            // produces.
            GenerateInputStatement(con, plusFrag);
            GraphSupervisionCoilOpOnly(con, plusFrag);
        }
        /// <summary>
        /// Generates PLUS Code for a graph supervision coil calls this->CheckBlock [<see cref="GraphSupervisionCoilIn"/>,<see cref="GraphSupervisionCoilOpOnly"/>].
        /// To differentiate between sv/s or wemerker/w memories the type of the con operator is used.<see cref="IFLDPart.DeclarationType"/>.
        /// Invert the RLO if corresponding flag is set <see cref="IFLDPartConnection.Negated"/>.
        /// </summary>
        /// <param name="con">The in pin connection.Leading to the coil <see cref="IFLDPartConnection"/></param>
        /// <param name="fragment">Mc7 fragment to force DebugRlo <see cref="IFLDPlusFragment"/></param>
        /// <exception cref="PlusGeneratorException">Parameter con is not the in pin.</exception>
        public static void GraphSupervisionCoilOpOnly(IFLDPartConnection con, IFLDPlusFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;

            // Only the In pin is accepted; any other pin throws instead of emitting code.
            if (con.UId.Name != PinNames.In)
                throw new PlusGeneratorException("The parameter con is not the in pin. In method: ReturnOpOnly");

            IFLDPlusFragment plus = fragment;

            // The command table is indexed by the fragment type's integer value, so the order of
            // that enum must match the Commands array.
            PlusCommands operators = con.Part.Gate.Commands[(int)plus.Type];
            // A negated pin selects the table's negated operator instead of inverting the RLO in a
            // separate step.
            PlusOperator commandOrNegated = (PlusOperator)(!con.Negated ? operators.command : operators.negated);

            IIdent ident = null;
            // Only WCoil and SvCoil get an operand. WCoil uses system memory ident 1 and SvCoil
            // uses ident 0. Any other gate type emits no statement here, yet DebugRlo is still
            // attached below.
            if (con.Part.GateFacade.GateType == GateTypeInternal.WCoil)
                ident = ((INativeIdentFactory)con.Net.Dependency.IdentManager.IdentFactory).CreateNativeIdent(SimaticLocations.Mem, OperandScope.System, 1);
            else if (con.Part.GateFacade.GateType == GateTypeInternal.SvCoil)
                ident = ((INativeIdentFactory)con.Net.Dependency.IdentManager.IdentFactory).CreateNativeIdent(SimaticLocations.Mem, OperandScope.System, 0);

            if (ident != null)
                plus.Generates(commandOrNegated, con, ident.ToReference(con.GetLanguageElementId()));
            plus.DebugRlo.Attach(con.Part);
        }
        #endregion 

        #region IEC_Counter_CD: Generate the complete normal count down statement for counters.

        /// <summary>
        /// Generates PLUS Code to describe a counter cd call this->CheckBlock 
        /// </summary>
        /// A [Input PT] DB [instance of the iec counter]
        /// 
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">Parameter that should be type iec counter does not match</exception>
        public static void IECCounterCd(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;
            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            // RLO - Post Integration
            GenerateInputStatement(con, plusFrag);

            // Generate code
            TypeClass typeClass = con.Part.AccessHelper.GetConnection(PinNames.PV).Type.TypeClass;
            // The counter operand type comes from the PV pin, not from the CD connection, so every
            // counter statement of one part shares the same type.
            IPlusStatement stmt = plusFrag.GeneratesWithType(typeClass, PlusOperator.ZAE, con, new object[] { GetIecTimerCounterInstanceReference(con.Part) });            
            con.Part.GateFacade.ConvertOperandTypes(stmt);
        }

        #endregion 

        #region IEC_Counter_CU: Generate the complete normal count up statement for counters

        /// <summary>
        /// Generates PLUS Code to describe a counter cu call this->CheckBlock 
        /// </summary>
        /// 
        /// A [Input PT] DB [instance of the iec counter]
        /// 
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">Parameter that should be type iec counter does not match</exception>
        public static void IECCounterCu(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;
            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            // RLO - Post Integration
            GenerateInputStatement(con, plusFrag);

            IFLDPartConnection src = con.Part.AccessHelper.GetConnection(PinNames.PV);
            IFLDWire srcWire = src.Wire;
            // This reads the same PV connection as src, so srcType is simply src's type.
            TypeClass srcType = con.Part.AccessHelper.GetConnection(PinNames.PV).Type.TypeClass;
            IConvertibleOperand srcOp = plusFrag.DebugInfo.ReadInConvertibleOperand(srcWire);

            // The source operand is attached to the wire before conversion, so the
            // AfterConvertCallback can record conversion steps against it.
            srcOp.SrcOperand.Attach(srcWire);
            IIdent identSrc = srcWire.PlusGeneratorWireData().Reference.Ident;

            // convert if needed
            IImplicitConvertHelper convertHelper = con.GetNewImplicitConvertHelper(plusFrag, srcType);
            // identSrc is overwritten with the converted ident. The statement below must use this
            // value and not the wire's original ident.
            convertHelper.ConvertIfNeeded(src, identSrc, srcType, BlockLogicError.BLErrOpConversionNotPossible, out identSrc, false, srcOp.AfterConvertCallback, true);

            TypeClass typeClass = srcType;
            IPlusStatement stmt = plusFrag.GeneratesWithType(typeClass, PlusOperator.ZAV, con, new object[] { GetIecTimerCounterInstanceReference(con.Part), identSrc.ToReference(srcWire.GetReverseLookupUId()) });
            // Operand types are adjusted only after the statement exists, because
            // ConvertOperandTypes works on the generated statement.
            con.Part.GateFacade.ConvertOperandTypes(stmt);
            convertHelper.FreeUsedNatives();
            // Conversion is finalized before linking, so the debug link refers to the completed
            // operand.
            srcOp.FinalizeConvert();
            srcOp.LinkOperandToRealStatement(stmt.ToRealStatement());
        }

        #endregion 

        #region IEC_Counter_CV: Generate the complete current value statement for counters

        /// <summary>
        /// Generates PLUS Code to describe a counter cv call this->CheckBlock 
        /// </summary>
        ///
        /// In case of CV non FC/FB call: A [Input PT] DB [instance of the iec counter]
        /// In case of CV FC/FB call: FC/FB.[Input PT] DB [instance of the iec counter]
        /// In case of deactivated dest address assignment, no code generation -> Follow connections pass through
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">Parameter that should be type iec counter does not match</exception>

        public static void IECCounterCv(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;
            // Code is generated only when the CV output wire carries a resolved operand. An
            // unconnected or unassigned output produces no statement at all, and follow
            // connections pass through unchanged.
            if (con.Wire != null &&
                con.Wire.PlusGeneratorWireData().Reference != null &&
                con.Wire.PlusGeneratorWireData().Reference.Operand != null)
            {
                IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

                IFLDPart part = con.Part;
                TypeClass destType = con.Type.TypeClass;
                IImplicitConvertHelper convertHelper = con.GetNewImplicitConvertHelper(plusFrag, destType);
                IIdent writeIdent;

                IOperand sourceOperand = con.Wire.PlusGeneratorWireData().Reference.Operand;
                // SetUpStorage yields the ident the statement writes to. When the destination type
                // differs from destType, this can be an intermediate that AfterFunction later
                // converts into the real operand.
                convertHelper.SetUpStorage(part, sourceOperand, out writeIdent, BlockLogicError.BLErrOpConversionNotPossible, true);

                IPlusStatement stmt = plusFrag.GeneratesWithType(destType, PlusOperator.ZUW, con, new object[] { writeIdent.ToReference(con.GetLanguageElementId()),
                    GetIecTimerCounterInstanceReference(con.Part)});
                IConvertibleOperand destOp = plusFrag.DebugInfo.ReadOutConvertibleOperand(con.Wire, writeIdent);

                // The conversion back into the wire operand has to follow the generated statement,
                // because it reads what ZUW wrote into writeIdent.
                convertHelper.AfterFunction(con, destOp.AfterConvertCallback);
                convertHelper.FreeUsedNatives();
                con.Part.GateFacade.ConvertOperandTypes(stmt);
                destOp.FinalizeConvert();
                // The destination operand is attached with destType, the connection's own type,
                // not the type of the wire operand.
                destOp.DestOperand.Attach(con.Wire, destType);
                destOp.LinkOperandToRealStatement(stmt.ToRealStatement());
            }
        }
        #endregion 

        #region IEC_Counter_LD: Generate the complete load statement for counters.

        /// <summary>
        /// Generates Plus Code to describe a counter ld call this->CheckBlock 
        /// </summary>
        ///
        /// A [Input PT] DB [instance of the iec counter]
        ///
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">Parameter that should be type iec counter does not match</exception>
        public static void IECCounterLd(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;
            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            // RLO - Post Integration
            GenerateInputStatement(con, plusFrag);

            IFLDPartConnection src = con.Part.AccessHelper.GetConnection(PinNames.PV);
            // The wire itself is kept because the reverse-lookup UId of the source reference and
            // the debug operand both come from it.
            IFLDWire srcWire = src.Wire; //src.wire needed for LinkOperand ...
            TypeClass srcType = con.Part.AccessHelper.GetConnection(PinNames.PV).Type.TypeClass;
            IConvertibleOperand srcOp = null;
            AfterConvertCallback srcOpCallback = null;

            //For the CTUD part the code must not call into the convert callback
            if (con.Part.GateFacade.GateType != GateTypeInternal.CTUD)
            {
                srcOp = plusFrag.DebugInfo.ReadInConvertibleOperand(srcWire);
                srcOp.SrcOperand.Attach(srcWire);
                srcOpCallback = srcOp.AfterConvertCallback;
            }

            IIdent identSrc = srcWire.PlusGeneratorWireData().Reference.Ident;
            IImplicitConvertHelper convertHelper = con.GetNewImplicitConvertHelper(plusFrag, srcType);
            convertHelper.ConvertIfNeeded(src, identSrc, srcType, BlockLogicError.BLErrOpConversionNotPossible, out identSrc, false, srcOpCallback, true);

            // The load statement is typed by PV, the same as the other counter pins.
            TypeClass typeClass = srcType;
            IPlusStatement stmt = plusFrag.GeneratesWithType(typeClass, PlusOperator.ZLG, con, 
                new object[] { GetIecTimerCounterInstanceReference(con.Part), 
                identSrc.ToReference(srcWire.GetReverseLookupUId()) });
            con.Part.GateFacade.ConvertOperandTypes(stmt);
            // srcOp is null exactly when the gate is CTUD, so this guard must stay in step with
            // the gate check above.
            if (srcOp != null)
            {
                srcOp.FinalizeConvert();
                srcOp.LinkOperandToRealStatement(stmt.ToRealStatement());
            }
            // Native temporaries are released only after the statement and its debug link exist.
            // IECCounterCu frees them before finalizing, so the two orders differ.
            convertHelper.FreeUsedNatives();
        }

        #endregion 

        #region IEC_Counter_QD: Generate the complete count down output for counters

        /// <summary>
        /// Generates Plus Code to in case of count down set a variable without a statement and read it bound to the variable. call this->CheckBlock 
        /// </summary>
        /// 
        /// With a connection to count down = true.
        /// 
        /// OPU DB [instance of the iec counter]
        /// 
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">
        /// Scan not Possible: instance DB not supported as out connection.  1 = Scan not possible. Connection leads to DB pin. In method IECCounterQD.
        /// Scan not Possible: The block is not an FC or FB. No instance data base pin does not exist. 2 = Scan not possible. This should not happen. In method IECCounterQD.
        /// Scan not Possible: Scan for IEC counter not possible. No instance DB. 1 = Scan not possible. Connection leads from part with out pin. Connection leads to DB pin. In method MarkStructInitializationForOutConnectionForNonIntegratedLanguages.
        /// </exception>
        public static void IECCounterQd(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null || fragment == null)
                return;
            var plusFrag = (IFLDPlusFragment)fragment;

            // RLO - Post Integration
            GenCounterQPin(con, plusFrag, con.Net.Dependency.IdentInfo.sIECCounterQ_Down);
        }

        #endregion 

        #region IEC_Counter_QU: Generate the complete count up output for counters

        /// <summary>
        /// Generates Plus Code to in case of count up set a variable without a statement and read it bound to the variable.<see cref="GenCounterQPin"/>.
        /// </summary>
        /// 
        /// With a connection to count down = true.
        /// 
        /// OPU DB [instance of the iec counter]
        /// 
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">
        /// Scan not Possible: instance DB not supported as out connection.  1 = Scan not possible. Connection leads to DB pin. In method IECCounterQU.
        /// Scan not Possible: The block is not an FC or FB. No instance data base pin does not exist. 2 = Scan not possible. This should not happen. In method IECCounterQU.
        /// Scan not Possible: Scan for IEC counter not possible. No instance DB. 1 = Scan not possible. Connection leads from part with out pin. Connection leads to DB pin. In method MarkStructInitializationForOutConnectionForNonIntegratedLanguages.
        /// </exception>
        public static void IECCounterQu(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null || fragment == null)
                return;
            var plusFrag = (IFLDPlusFragment)fragment;
            GenCounterQPin(con, plusFrag, con.Net.Dependency.IdentInfo.sIECCounterQ_Up);
        }

        #endregion 

        #region IEC_Counter_R: Generate the complete reset statement for counters

        /// <summary>
        /// Generates Plus Code to describe a counter r call this->CheckBlock 
        /// </summary>
        /// 
        /// A 
        /// DB [instance of the iec counter]
        /// 
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">Parameter that should be type iec counter does not match FC.</exception>
        public static void IECCounterR(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;

            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            // RLO - Post Integration
            GenerateInputStatement(con, plusFrag);

            // Reset is typed by PV like the other counter statements of this part.
            TypeClass typeClass = con.Part.AccessHelper.GetConnection(PinNames.PV).Type.TypeClass;
            IPlusStatement stmt = plusFrag.GeneratesWithType(typeClass, PlusOperator.ZRV, con, new object[] { GetIecTimerCounterInstanceReference(con.Part) });
            con.Part.GateFacade.ConvertOperandTypes(stmt);
        }

        #endregion 

        #region IEC_Timer_ET: Generate the complete output statement for elapsed time

        /// <summary>
        /// Generates Plus Code to describe a timer et call this->CheckBlock 
        /// </summary>
        /// 
        /// PTW DB [instance timer] 
        /// UD LW 0
        ///
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">
        /// Pin is not an et pin. Connection is not the ET Pin.  Pin not allowed to generate plus code
        /// </exception>
        public static void IECTimerET(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;

            if (con.UId.Name != PinNames.ET)
                throw new PlusGeneratorException("The parameter con is not the et pin. In method: IECTimerET");

            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;
            // ET takes its type from the PT pin, so elapsed time and preset always share one type.
            TypeClass destOpTypeClass = con.Part.AccessHelper.GetConnection(PinNames.PT).Type.TypeClass;

            //B1: Convert operand to predefined type if needed
            IImplicitConvertHelper convertHelper = con.GetNewImplicitConvertHelper(plusFrag, destOpTypeClass);
            IIdent stackIdent;
            IOperand destOperand = con.Wire.PlusGeneratorWireData().Reference.Operand;
            // stackIdent is the storage the ZIEC statement writes. If the ET wire operand needs
            // another type, this is an intermediate that AfterFunction converts afterwards.
            convertHelper.SetUpStorage(con.Part, destOperand, out stackIdent, BlockLogicError.BLErrOpConversionNotPossible, true);

            IPlusStatement plusStmt = plusFrag.GeneratesWithType(destOpTypeClass, PlusOperator.ZIEC, con, new object[] { stackIdent.ToReference(con.GetLanguageElementId()), GetIecTimerCounterInstanceReference(con.Part) });
            // No debug callback is passed here; the debug operand for ET is built directly on the
            // next lines from stackIdent.
            convertHelper.AfterFunction(con, null);
            con.Part.GateFacade.ConvertOperandTypes(plusStmt);
            // The debug operand is read from stackIdent, the value before conversion, and linked
            // as an output of the ZIEC statement.
            plusFrag.DebugInfo.ReadOperand(stackIdent, destOpTypeClass).Attach(con.Wire, destOpTypeClass).LinkOutputOperandToRealStatement(plusStmt.ToRealStatement());
            convertHelper.FreeUsedNatives();
        }

        #endregion 

        #region IEC_Timer_IN: Generate the complete input statement for timers

        /// <summary>
        /// Generates Plus Code to describe a timer in call this->CheckBlock 
        /// </summary>
        /// 
        /// A [In] FB [instance timer] = same ident is used as the pt
        ///
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        public static void IECTimerIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;

            // The IN pin needs only its RLO logic; the timer statement itself is emitted elsewhere
            // and uses that RLO.
            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            // RLO - Post Integration
            GenerateInputStatement(con, plusFrag);
        }

        #endregion 

        #region IEC_Timer_PT: Generate the complete preset time storage statement for timers

        /// <summary>
        /// Generates Plus Code to describe a timer pt call this->CheckBlock 
        /// </summary>
        /// 
        /// L [W#16...]
        /// T DB [instance timer]
        ///
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">Pin is not a pt pin. Connection is not the PT Pin.  Pin not allowed to generate plus code</exception>
        public static void IECTimerPT(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;

            if (con.UId.Name != PinNames.PT)
                throw new PlusGeneratorException("The parameter con is not the pt pin. In method: IECTimerPT");

            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            TypeClass typeClass = con.Type.TypeClass;
            IImplicitConvertHelper convertHelper = con.GetNewImplicitConvertHelper(plusFrag, typeClass);
            IIdent src;
            // The PT wire's operand is used as the source ident, and any conversion result is
            // returned in src.
            IConvertibleOperand cvrOutLoc = plusFrag.DebugInfo.ReadInConvertibleOperand(con.Wire);
            cvrOutLoc.SrcOperand.Attach(con.Wire);
            convertHelper.ConvertIfNeeded(con, con.Wire.PlusGeneratorWireData().Reference.Operand, BlockLogicError.BLErrOpConversionNotPossible, out src, 0, cvrOutLoc.AfterConvertCallback);

            IReference instance = GetIecTimerCounterInstanceReference(con.Part);
            TypeClass opTypeClass = typeClass;
            // This registers debug info for the instance's elapsed-time member under the compile
            // unit, with the PT type, so the member can be monitored online.
            plusFrag.DebugInfo.ReadMember(((IFLDInstructionPart)con.Part).DataBlock.Ident, opTypeClass, con.Net.Dependency.IdentInfo.sIECTimerElapsed).Attach(con.Net.Dependency.CompileUnit.RefID, instance.UId, opTypeClass);

            // The operator comes from the connection, so a negated PT pin picks the negated
            // command.
            PlusOperator commandOrNegated = (PlusOperator)con.CommandOrNegated(FragmentType.MC7Plus);
            IPlusStatement stmt = plusFrag.GeneratesWithType(opTypeClass, commandOrNegated, con, new object[] { instance, src.ToReference(con.GetLanguageElementId()) });
            con.Part.GateFacade.ConvertOperandTypes(stmt);
            cvrOutLoc.FinalizeConvert();
            cvrOutLoc.LinkOperandToRealStatement(stmt.ToRealStatement());
            convertHelper.FreeUsedNatives();
        }

        /// <summary>
        /// Generates Plus Code to describe a generic standard input statement call this->CheckBlock 
        /// </summary>
        /// 
        /// A [object]
        ///
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">Pin is not allowed to generate plus code</exception>
        public static void IECTimerQ(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;

            if (con.UId.Name != PinNames.Q)
                throw new PlusGeneratorException("The parameter con is not the q pin. In method: IECTimerQ");

            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            // The Q output is typed by the part's source type, not by the PT pin.
            TypeClass typeClass = con.Part.SrcType;
            plusFrag.GeneratesWithType(typeClass, PlusOperator.A, con, new object[] { GetIecTimerCounterInstanceReference(con.Part) });
            // DebugRlo is replaced, not appended to, so the RLO shown for this part is the result
            // of reading the timer output.
            plusFrag.DebugRlo = plusFrag.DebugInfo.ReadRlo().Attach(con.Part);
            // Negation is stored after the RLO is captured, so the debug RLO reflects the timer
            // output before any inversion.
            StoreNegated(con, plusFrag);
        }

        #endregion 

        #region IEC_Timer_R: Generate the complete input statement for timers

        /// <summary>
        /// Generates Plus Code to describe a reset statement call this->CheckBlock 
        /// </summary>
        /// 
        /// A
        /// R DB [instance timer] 
        /// 
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        /// <exception cref="PlusGeneratorException">Pin is not r pin. Pin not allowed to generate plus code</exception>
        public static void IECTimerR(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;

            if (con.UId.Name != PinNames.R)
                throw new PlusGeneratorException("The parameter con is not the r pin. In method: IECTimerR");

            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;

            GenerateInputStatement(con, plusFrag);

            // The reset is typed by the operand type configured for PT, so it matches the timer's
            // other statements.
            TypeClass typeClass = con.Part.AsInstructionPart.PartAttributes.GetOperandTypeForPin("PT");
            plusFrag.GeneratesWithType(typeClass, PlusOperator.LOW, con, new object[] { GetIecTimerCounterInstanceReference(con.Part) });
        }

        #endregion 

        #region Inc_Operand Generate complete operand case for inc

        /// <summary>
        /// Generates Plus Code to describe an inc fragment call this->CheckBlock 
        /// </summary>
        /// 
        /// Case statement + op generation.
        /// 
        /// <param name="con"></param>
        /// <param name="fragment"></param>
        public static void IncOperand(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;
            if (fragment == null)
                return;

            IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;
            // The input logic comes from the EN pin, not from con, because the increment runs
            // conditionally on enable.
            GenerateInputStatement(con.Part.AccessHelper.GetConnection(PinNames.EN), plusFrag);
            IncOperandOnly(con, plusFrag);
        }
        #endregion 
        #endregion 
    }
}
