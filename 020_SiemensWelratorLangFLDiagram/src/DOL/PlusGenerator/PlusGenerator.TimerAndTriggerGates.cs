using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{

	/// <summary>
	/// This is the static class PlusGenerator.
	/// It has all static c# methods, which are refered from the plus_generator.dll.
	/// </summary>
	static partial class PlusGenerator
	{

		/// <summary>
		/// This method generates a SwitchGate.
		/// </summary>
		/// <param name="kCon">The input "K" of the switch gate.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void SwitchboxK(IFLDPartConnection kCon, IFLDCodeFragment fragment)
		{
			if(kCon == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			if(0 != kCon.UId.CompareTo(PinID.Get(PinNames.SwitchGateK)))
			{
				throw new PlusGeneratorException("The parameter kCon does contain the k IFLDPartConnection.");
			}

			IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;
			IFLDPart switchGate = kCon.Part;
		    IIdent memoryCarrierK = kCon.Wire.PlusGeneratorWireData().Reference.Ident;
			TypeClass type = kCon.Type.TypeClass;
			// K is compared against each case value using this widened type rather than its
			// declared type. USINT/SINT become INT, DATE becomes UDINT, TOD/LTOD become DINT, CHAR
			// becomes BYTE and WCHAR becomes UINT. The conversion helper below still gets the
			// declared type class of K.
			if(TypeClass.USINT == type || TypeClass.SINT == type)
			{
				type = TypeClass.INT;
			}
			else if(TypeClass.DATE == type)
			{
				type = TypeClass.UDINT;
			}
			else if(TypeClass.TOD == type || TypeClass.LTOD == type)
			{
				type = TypeClass.DINT;
			}
			else if(TypeClass.CHAR == type)
			{
				type = TypeClass.BYTE;
			}
			else if(TypeClass.WCHAR == type)
			{
				type = TypeClass.UINT;
			}

			var debugOperandK = fragment1.DebugInfo.ReadInConvertibleOperand(kCon.Wire);
			debugOperandK.SrcOperand.Attach(kCon.Wire, null);
		    var conversionHelperK = kCon.GetNewImplicitConvertHelper(fragment1,kCon.Type.TypeClass);

		    // The first two boolean flags are passed as true here, unlike the per-case conversions
		    // below. The returned statement is reused later: when it is null, no case operand may
		    // load during its own conversion.
		    IPlusStatement plusStatement = conversionHelperK.ConvertIfNeeded(kCon, memoryCarrierK, BlockLogicError.BLExpectedOperand, out memoryCarrierK, true, debugOperandK.AfterConvertCallback, true);

		    debugOperandK.FinalizeConvert();

			IFLDPartConnection outPutY = switchGate.AccessHelper.GetConnection(PinNames.OutPutY, 0);
			int numberOfCases = outPutY.Cardinality;
			JumpHelper jumpHelperE=null;
			IFLDPartConnection tempPlc;
			switchGate.AccessHelper.TryGetConnection(PinNames.EN, out tempPlc);
			// The enable jump is only generated when EN is wired to something other than the power
			// rail. Otherwise the box always runs and no skip label is needed.
			if(tempPlc != null && !IsPowerRailConnection(tempPlc,fragment1))
			{
				jumpHelperE = new JumpHelper(kCon.Net.Dependency.IdentManager,(IFLDPlusFragment)fragment,kCon.GetLanguageElementId());
				jumpHelperE.GenerateJump(true,true,true);
			}
			fragment1.DebugRlo.Attach(switchGate);

			IFLDPartConnection[] epins = new IFLDPartConnection[numberOfCases];
			IFLDPartConnection[] jpins = new IFLDPartConnection[numberOfCases];
			// A case whose output is not wired to a label leaves its cond entry null and produces
			// no statement. The status calculator still receives every entry, so all four arrays
			// must stay indexed by case number.
			Condition[] cond = new Condition[numberOfCases];
			IConvertibleOperand[] debugOperandV = new IConvertibleOperand[numberOfCases];
			
			for(int i = 0; i < numberOfCases; i++)
			{
				// The Y and "Off" pins are looked up by the same index, so case i pairs output Yi
				// with compare input i. numberOfCases comes from the cardinality of OutPutY.
				switchGate.AccessHelper.TryGetConnection(new NumberedPinID(PinNames.OutPutY, i), out epins[i]);
				NumberedPinID jPinID = new NumberedPinID(PinNames.Off, i);
				switchGate.AccessHelper.TryGetConnection(jPinID, out jpins[i]);

				debugOperandV[i] = fragment1.DebugInfo.ReadInConvertibleOperand(jpins[i].Wire);
			    debugOperandV[i].SrcOperand.Attach(jpins[i].Wire, null);
            }
            #region Conversion
		    bool debugOperandKLinked = false;

		    for (int index = 0; index < numberOfCases; index++)
		    {
		        var jpin = epins[index];
		        var ipin = jpins[index];
		        var debugOperand = debugOperandV[index];

		        // A SWITCH statement is emitted only when the case output resolves to a label.
		        // Anything else cannot serve as a jump target.
		        if (jpin.Wire != null && jpin.Wire.PlusGeneratorWireData().Reference != null && jpin.Wire.PlusGeneratorWireData().Reference.Ident is ILabel)
		        {
		            IIdent m = jpin.Wire.PlusGeneratorWireData().Reference.Ident;
		            var itype = ipin.Wire.PlusGeneratorWireData().Reference.Ident;


		            var allowLoad = plusStatement != null;

                    conversionHelperK.ConvertIfNeeded(ipin, itype,BlockLogicError.BLExpectedOperand, out itype,
		                allowLoad, debugOperand.AfterConvertCallback);

                    Condition inputCondition = ((IFLDSwitchGate)ipin.Part.Gate).GetRelation(switchGate, ipin.UId.ToString()); 
                    cond[index] =inputCondition;

                    IPlusStatement jps =fragment1.GeneratesWithCondition(
                        inputCondition,
                        type, PlusOperator.SWITCH,
                        kCon, memoryCarrierK.ToReference(kCon.GetLanguageElementId()), itype.ToReference(ipin.GetLanguageElementId()),
                        m.ToReference(outPutY.GetLanguageElementId()));

                    debugOperand.FinalizeConvert();
                    var jplusStatement = jps.ToRealStatement();
                    // The K operand is linked only to the first emitted statement, where K is read
                    // for the first time. Later cases reuse the converted value held in
                    // memoryCarrierK.
                    if (debugOperandK != null && !debugOperandKLinked)
		            {
		                debugOperandK.LinkOperandToRealStatement(jplusStatement);
		                debugOperandKLinked = true;
		            }
		            if (debugOperand != null)
		            {
                        debugOperand.LinkOperandToRealStatement(jplusStatement);
		            }
                }
            }
            // Natives reserved by both the K conversion and every per-case conversion are released
            // here, after the last statement that uses them.
            conversionHelperK.FreeUsedNatives();
            #endregion
            IFLDPartConnection elsePin=switchGate.AccessHelper.GetConnection(PinNames.Else);
			// The jump to ELSE follows all case jumps. It is reached only when no case condition
			// matched.
			if(elsePin.Wire != null && elsePin.Wire.PlusGeneratorWireData().Reference != null && elsePin.Wire.PlusGeneratorWireData().Reference.Ident is ILabel)
			{
				ILabel elseLabel = elsePin.Wire.PlusGeneratorWireData().Reference.Ident as ILabel;
				fragment1.Generate(PlusOperator.JUMP, elseLabel, elsePin.GetLanguageElementId());
			}
			
			// The returned array has numberOfCases + 1 entries. Indices 0..numberOfCases-1 belong
			// to the Y outputs and the last entry belongs to ELSE. With 3 cases, entries 0–2 go to
			// Y0–Y2 and entry 3 goes to ELSE.
			IDebugOperand[] debugOperandVout = fragment1.PartStatusCalculator.CalculateSwitch(type, debugOperandK.DestOperand, cond, debugOperandV);
			debugOperandVout[numberOfCases].Attach(elsePin.Wire, TypeClass.BOOL);
		    for (int i = 0; i < numberOfCases; i++)
		    {
		        debugOperandVout[i].Attach(epins[i].Wire, TypeClass.BOOL);
		    }

		    if (jumpHelperE != null)
			{
				// Closes the EN jump opened above. It must stay last so that the whole switch
				// body, including the else jump, is skipped when EN is false.
				jumpHelperE.GenerateLabel();
			}
		}
		
		/// <summary>
		/// This method generates a TimerGate.
		/// </summary>
		/// <param name="con">Timer output Q.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TimerQ(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if(con == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			if(con.UId.Name != PinNames.TimerQ)
			{
				throw new PlusGeneratorException("The parameter con is not the q pin. In method: TimerQ");
			}

			IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;

			IFLDWire wire = con.Part.AccessHelper.GetWire(PinNames.TimerBI);
			
			// Tests the BI value of the timer. The Q output is derived from it afterwards by
			// storing the negated result.
			IPlusStatement testStatement = fragment1.Generates(PlusOperator.TEST, con, wire.PlusGeneratorWireData().Reference);
			// assuming that the virtual CPU's state contains accumulator variables,
			// the above statement stores the value of BI into TQ. However,
			// virtual CPU doesn't have a separate status register variable for q and TQ.
			// Q is negated version of TQ. So, we attach debug information to the test command.
			((IFLDTimerGate)con.Part.Gate).CreateDebugInfoForLineOutPin(testStatement.ToRealStatement(), con, fragment1);
			StoreNegated(con, fragment1);
		}
		
		/// <summary>
		/// This method generates a TimerGate.
		/// </summary>
		/// <param name="con">Timer input R.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TimerR(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if(con == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			if(con.UId.Name != PinNames.TimerR)
			{
				throw new PlusGeneratorException("The parameter con is not the r pin. In method: TimerR");
			}

			IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;
			GenerateInputStatement(con, fragment1);
			// LOADR is generated after the R input has been evaluated, so the reset acts on the
			// RLO that was just computed.
			fragment1.Generates(PlusOperator.LOADR, con, PinID.Get(PinNames.TimerBI));
		}

		/// <summary>
		/// This method generates a TimerGate.
		/// </summary>
		/// <param name="con">The Output RT of the timer, pin 'rt'.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TimerRt(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if(con == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			if(con.UId.Name != PinNames.TimerRt)
			{
				throw new PlusGeneratorException("The parameter con is not the q pin. In method: TimerQ");
			}
					

			// Nothing is generated when RT is unconnected or its wire has no operand to receive
			// the value.
			if(con.Wire != null && con.Wire.PlusGeneratorWireData().Reference != null && con.Wire.PlusGeneratorWireData().Reference.Operand != null)
			{
				IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;

				IImplicitConvertHelper conversionHelper = con.GetNewImplicitConvertHelper(fragment1,TypeClass.TIME);

                IIdent memoryCarrier;

				IOperand dest = con.Wire.PlusGeneratorWireData().Reference.Operand;
				
                // this method is intended to be called prior to a function call or jump
				//   call. Due to calling convention, the API-function will both create a new VCPU state and
				//   work upon it.
				//   so it's extremely important, to call this function prior calling the method,
				//   because converting can lead to setting the new vcpustate which could work on a wrong
				// state.
				// again: we've to set the rlo, vkeypad etc. in the new vcpu state
   
				conversionHelper.SetUpStorage(con.Part, dest, out memoryCarrier, BlockLogicError.BLExpectedOperand, true);

				IPlusStatement timeStatement = fragment1.Generates(PlusOperator.LOADTIMER, con, memoryCarrier.ToReference(con.GetLanguageElementId()), PinID.Get(PinNames.TimerBI));

				IOperand destC = timeStatement.Operands[0].Operand as IOperand;

				// The destination may be a converted carrier rather than the wire operand, so its
				// type is taken from the ident actually used.
				timeStatement.Types[0] = con.Net.Dependency.IdentInfo.UnorderedTypeFromIdent(destC);
            
                // Converts the loaded TIME value back into the wire's type, if the two differ.
                conversionHelper.AfterFunction(con, null);

			    fragment1.DebugInfo.ReadOperand(destC, timeStatement.Types[0]).Attach(con.Wire, timeStatement.Types[0], null).LinkOutputOperandToRealStatement(timeStatement.ToRealStatement());
                
                conversionHelper.FreeUsedNatives();
			}
		}

		/// <summary>
		/// This method generates a TimerGate.
		/// </summary>
		/// <param name="con">The Output RTBCD of the timer, pin 'rtbcd'.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TimerRtbcd(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if(con == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			if(con.UId.Name != PinNames.TimerRtbcd)
			{
				throw new PlusGeneratorException("The parameter con is not the rtbcd pin. In method: TimerRtbcd");
			}

			if(con.Wire != null && con.Wire.PlusGeneratorWireData().Reference != null && con.Wire.PlusGeneratorWireData().Reference.Operand != null)
			{
				IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;							
			
				IPlusStatement s = fragment1.Generates(PlusOperator.LOADBCDTIMER, con, OperandSource.Wire, PinID.Get(PinNames.TimerBI));
				IIdent destC = s.Operands[0].Operand;
				s.Types[0] = con.Net.Dependency.IdentInfo.UnorderedTypeFromIdent(destC);
				// The debug operand is attached as WORD, regardless of the operand type set on the
				// statement.
				fragment1.DebugInfo.ReadOperand(destC, s.Types[0]).Attach(con.Wire, TypeClass.WORD).LinkOutputOperandToRealStatement(s.ToRealStatement());
			}
		}
		
		/// <summary>
		/// This method generates a TimerGate.
		/// </summary>
		/// <param name="con">Timer input S.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TimerS(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if(con == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;
			GenerateInputStatement(con, fragment1);					
		}
		
		/// <summary>
		/// This method generates a TimerGate.
		/// </summary>
		/// <param name="con">The Output TV of the timer, pin 'tv'.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TimerTv(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if(con == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			if(con.UId.Name != PinNames.TimerTv)
			{
				throw new PlusGeneratorException("The parameter con is not the tv pin. In method: TimerTv");
			}

			IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;			
			// The opcode depends on whether the pin is negated.
			PlusOperator op = (PlusOperator)con.CommandOrNegated(FragmentType.MC7Plus);
			IFLDWire wireIn = con.Part.AccessHelper.GetWire(PinNames.TimerBI);
			
			IIdent m = wireIn.PlusGeneratorWireData().Reference.Ident;
			var di = fragment1.DebugInfo.ReadOperand(con.Wire).Attach(con.Wire, con.Wire.GetActualOperandType());

			IPlusStatement s = fragment1.Generates(op, con, m.ToReference(wireIn.GetReverseLookupUId()), OperandSource.Wire);
			// The operand type is taken from the ident of the wire on TV.
			s.Types[0] = con.Net.Dependency.IdentInfo.UnorderedTypeFromIdent(con.Wire.PlusGeneratorWireData().Reference.Ident);
			di.LinkInputOperandToRealStatement(s.ToRealStatement());
		}

		/// <summary>
		/// This method generates a TriggerGate.
		/// </summary>
		/// <param name="con">The bit input of the trigger, pin 'bit',</param>
		/// <param name="frag">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TriggerBoxBitOnly(IFLDPartConnection con, IFLDPlusFragment frag)
		{			
			if(con == null)
			{
				return;
			}
			if(frag == null)
			{
				return;
			}

			if(con.UId.CompareTo(PinID.Get(PinNames.TriggerBit)) != 0)
			{
				throw new PlusGeneratorException("The con parameter does not contain the bit pin.");
			}

			IFLDWire wireBit = con.Part.AccessHelper.GetWire(PinNames.TriggerBit);
			var debugOperandBit = frag.DebugInfo.ReadBoolOperand(wireBit);
			debugOperandBit.Attach(wireBit, TypeClass.BOOL);
			// The opcode comes from the pin and the fragment type. The same op decides how
			// CalculateEdge derives the new debug RLO.
			PlusOperator op = (PlusOperator) con.Command(frag.Type);
			IPlusStatement s = frag.Generates(op, con, wireBit.PlusGeneratorWireData().Reference);
			debugOperandBit.LinkInputOperandToRealStatement(s.ToRealStatement());
			// DebugRlo is replaced here, so anything attached to the part afterwards sees the RLO
			// after the edge rather than before it.
			frag.DebugRlo = frag.PartStatusCalculator.CalculateEdge(op, frag.DebugRlo, debugOperandBit);
			frag.DebugRlo.Attach(con.Part);
		}
		
		/// <summary>
		/// This method generates a TriggerGate.
		/// </summary>
		/// <param name="con">The in input of the trigger box.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TriggerBoxIn(IFLDPartConnection con, IFLDCodeFragment fragment)
		{			
			if(con == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;
			GenerateInputStatement(con, fragment1);			
			// The input expression must be generated before the edge instruction that consumes its
			// RLO.
			TriggerBoxBitOnly(con.Part.AccessHelper.GetConnection(PinNames.TriggerBit), fragment1);
		}
		
		/// <summary>
		/// This method generates a TriggerGate.
		/// </summary>
		/// <param name="con">The in input of the trigger coil.</param>
		/// <param name="fragment">The calling plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TriggerCoilIn(IFLDPartConnection con, IFLDCodeFragment fragment)
		{			
			if(con == null)
			{
				return;
			}
			if(fragment == null)
			{
				return;
			}

			IFLDPlusFragment fragment1 = (IFLDPlusFragment)fragment;
			
			// The storage pin.
			TriggerCoilInOnly(con, fragment1);
			// The RLO in.
			TriggerCoilOperandOnly(con.Part.AccessHelper.GetConnection(PinNames.Operand), fragment1);
		}

		/// <summary>
		/// This method generates the code for the "in" input of the trigger coil.
		/// </summary>
		/// <param name="con">The connection of the connector.</param>
		/// <param name="frag">The callinf plus fragment.</param>
		/// <remarks>This method was called from the plus_generator.dll</remarks>
		public static void TriggerCoilInOnly(IFLDPartConnection con, IFLDPlusFragment frag)
		{				
			if(con == null)
			{
				return;
			}
			if(frag == null)
			{
				return;
			}
			GenerateInputStatement(con, frag);			
		}
	}
}
