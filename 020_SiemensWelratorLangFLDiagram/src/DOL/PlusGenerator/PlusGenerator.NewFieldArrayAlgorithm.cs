using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
	internal static partial class PlusGenerator
	{
		/// <summary>
		/// NewFieldArrayAlgorithm()
		/// </summary>
		/// <param name="con">Partconnection</param>
		/// <param name="frag">PlusFragment</param>
		/// <param name="oTyp">TypeClass oTyp</param>
		/// <param name="memberComplexAccess">ssMemberComplexAccess</param>
		/// <param name="arrayBitSize">arrayBitSize</param>
		/// <param name="aryLowerBound">aryLowerBound</param>
		/// <param name="memberLanguageElementId">memberLanguageElementId</param>
		private static void NewFieldArrayAlgorithm(IFLDPartConnection con, IFLDPlusFragment frag, TypeClass oTyp,
			ISimaticStorage memberComplexAccess, int arrayBitSize, int aryLowerBound, int memberLanguageElementId)
		{
			PlusOperator nOper = PlusOperator.OPT_NOP;

			// Alloc code to manipulate field-index independently of pointer
			INativeIdent nativeIdentFldIntPtr = frag.GetNativeIdent(con, TypeClass.TC_DINT);
			// Element size in bits taken from the accessed member. It scales the index into a bit
			// offset and sets the upper limit of the range check.
			int elemBitSize = (int) memberComplexAccess.BitSize;
			if (oTyp == TypeClass.TC_BOOL)
			{
				// A BOOL access whose element is 8 bits wide and whose VALUE pin is also 8 bits is
				// handled as a BYTE move instead of a bit-set.
				if (8 == elemBitSize)
				{
					IOperand value = frag.GetOperandFromPinID(con, PinID.Get(PinNames.VALUE)) as IOperand;
					if (8 == value.BitSize)
					{
						oTyp = TypeClass.TC_BYTE;
					}
				}
			}
			//Mapping agency ID
			int languageElementId = con.GetLanguageElementId();
			var fldIntPtrRef = nativeIdentFldIntPtr.ToReference(languageElementId);

			//BUT_MAPAGENCY not necessary since it's a constant
			IIdent fldIntPtrValue = frag.CreateConstantRef(TypeClass.TC_DINT,
				con.Net.Dependency.IdentManager, aryLowerBound, "");
			// The first statement computes fldIntPtr = INDEX - lowerBound, so the first element
			// maps to zero. For example, lower bound 1 and index 3 give 2.
			nOper = PlusOperator.OPT_CALC_SUB;

			IFLDWire indexWire = con.Part.AccessHelper.GetConnection(PinNames.INDEX).Wire;
			IDebugOperand indexDebugOp = frag.DebugInfo.ReadOperand(indexWire)
				.Attach(indexWire, null);
			
			//- Move LowerBound to FLD index variable --------------------------------------------------
			IPlusStatement moveIndexStatement = frag.GeneratesWithType(TypeClass.TC_DINT, nOper, con,
					(object) fldIntPtrRef,
					PinID.Get(PinNames.INDEX),
					fldIntPtrValue.ToReference(languageElementId));
			// The lower-bound constant is only needed by the subtraction, so its lifetime ends
			// there.
			moveIndexStatement.AddEndLifetime(fldIntPtrValue);
			// Set cond from pin 3
			SetCondFromPin(con, moveIndexStatement, PinNames.EN, frag);
			moveIndexStatement.Eno = true;

			// Debug
			indexDebugOp.LinkInputOperandToRealStatement(moveIndexStatement.ToRealStatement());

			//--- Create rloAfterIndex ------------------------------------------------------------
			IDebugOperand rloAfterIndex = null;
			// The status range is computed only when the part requests RLO calculation. Otherwise
			// rloAfterIndex stays null.
			if (con.Part.ShouldRloBeCalculated())
			{
				IDebugOperand idxStart = frag.PartStatusCalculator.GetConstant<int>(TypeClass.TC_DINT, aryLowerBound);
				// The last valid index is lowerBound - 1 + element count. For example, lower bound
				// 1 with 160 bits of 16-bit elements gives 1 - 1 + 10 = 10.
				IDebugOperand idxEnd = frag.PartStatusCalculator.GetConstant<int>(TypeClass.TC_DINT, aryLowerBound-1+arrayBitSize/elemBitSize);
				rloAfterIndex = frag.PartStatusCalculator.CalculateInRange(TypeClass.TC_DINT, idxStart, indexDebugOp, idxEnd, CalculationFlags.None).RloAfterPart;
			}
			//- Move bit size of element into constant --------------------------------------------------
			IIdent identForMoveIndexDest = frag.CreateConstantRef(TypeClass.TC_DINT,
				con.Net.Dependency.IdentManager, elemBitSize, "elemBitSize");
			// The second statement multiplies the zero-based index by the element size to turn it
			// into a bit offset. For example, 2 * 16 = 32 for INT elements.
			nOper = PlusOperator.OPT_CALC_MUL;
			IPlusStatement calcBitSizeAndStatement = frag.GeneratesWithType(TypeClass.TC_DINT, nOper, con,
					(object) fldIntPtrRef,
					(object) fldIntPtrRef,
					identForMoveIndexDest.ToReference(languageElementId));
			
			// Both the multiply and the rest of the chain carry Cond and Eno, so they are tied to
			// the same condition as the first step driven by EN.
			calcBitSizeAndStatement.Cond = true;
			calcBitSizeAndStatement.Eno = true;
			// The element-size constant's lifetime is attached to the multiply that reads it.
			calcBitSizeAndStatement.AddEndLifetime(identForMoveIndexDest);
			//--- Check less equalX GT to index to fail -----------------------------------

			if (oTyp == TypeClass.TC_BOOL || oTyp == TypeClass.TC_BYTE || oTyp == TypeClass.TC_WORD || oTyp == TypeClass.TC_STRING || oTyp == TypeClass.TC_WSTRING)
			{
				if (oTyp == TypeClass.TC_BOOL)
				{
					nOper = PlusOperator.OPT_SETFLDI_BIT;
				}
				else
				{
					nOper = PlusOperator.OPT_MOVE;
				}
				IIECPLObject logic = con.Net.Dependency.Parent;
				IGlobalAccess globalOperand = memberComplexAccess as IGlobalAccess;
				// For a global access, the bounds are read from the data block with that DB
				// number. Zero or several matches leave logic null, and arrayBitSize then keeps
				// the value passed in.
				if (globalOperand != null)
				{
					List<IIECPLObject> blocks = logic.PLC.Lookup.FindBlocksByAddress(BlockClass.BC_DB, globalOperand.DBNumber);
					if (blocks != null && 1 == blocks.Count)
					{
						logic = blocks[0];
					}
					else
					{
						logic = null;
					}
				}
				if (logic != null)
				{
					IMember m = memberComplexAccess.GetMember();
					if (m != null)
					{
						ITypeData typeData = m.TypeData;
						if (typeData.IsArray)
						{
							IDimension[] aryDims = new IDimension[typeData.ArrayDimensions.Length];
							int i = 0;
							foreach (IDimension aryDim in typeData.ArrayDimensions)
							{
								aryDims[i] = aryDim;
								i++;
							}
							// Only one-dimensional arrays are accepted. Any other dimension count
							// throws here.
							if (1 != aryDims.Length)
							{
								throw new InvalidOperationException("Only 1d arrays supported");
							}
							// This recomputes the array size from the declared bounds. For
							// example, [0..9] of 16-bit elements gives 10 * 16 = 160 bits.
							arrayBitSize = (aryDims[0].UpperBound - aryDims[0].LowerBound + 1) * elemBitSize;
						}
						else if (typeData.IsAnyString)
						{
							// For strings, the size is the maximum length times the element size.
							arrayBitSize = typeData.MaxStringLength * elemBitSize;
						}
					}
				}
			}
			else
			{
				// Other element types are always copied with a plain move.
				nOper = PlusOperator.OPT_MOVE;
			}
			
			//--- Check less equalX GT to index to fail ----------------------
			IIdent zeroRef = frag.CreateConstantRef(TypeClass.TC_DINT,
				con.Net.Dependency.IdentManager, (long) 0, "");
			// The largest valid bit offset is one element short of the array end. For example, 160
			// - 16 = 144, so the offset must lie in 0..144.
			IIdent endRef = frag.CreateConstantRef(TypeClass.TC_DINT,
				con.Net.Dependency.IdentManager, (long) (arrayBitSize - elemBitSize), "");

			// The range check runs on the computed bit offset after the multiply and before the
			// pointer is built from it.
			IPlusStatement failstatement = frag.GeneratesWithType(TypeClass.TC_DINT, PlusOperator.OPT_FAIL_GT,
				con,
				(object) zeroRef,
				(object) fldIntPtrRef,
				(object) endRef);
			failstatement.AddEndLifetime(zeroRef);
			failstatement.AddEndLifetime(endRef);
			
			// - Address new field --------------------------------------------------------------------
			INativeIdent nativeIdentFldPtr = con.Net.Dependency.IdentInfo.GetLocalPtr(con.Net.Dependency.IdentManager);
			// The field pointer is built from the checked bit offset held in nativeIdentFldIntPtr.
			INativeIdent nativeIdentFldPtrRead =
				GetFieldMovePtr(con, frag, memberComplexAccess, arrayBitSize, nativeIdentFldIntPtr,
					nativeIdentFldPtr.ToReference(con.GetLanguageElementId()), memberLanguageElementId);

			//-Set new field ------------------------------------------------------------------------
			IPlusStatement oStatement;
			// A field read moves the element into VALUE. Any other gate type writes VALUE into the
			// element.
			if (con.Part.GateFacade.GateType == GateTypeInternal.FieldRead)
			{
				oStatement = frag.Generates(nOper, con, PinID.Get(PinNames.VALUE), nativeIdentFldPtrRead.ToReference(con.GetLanguageElementId()));
			}
			else
			{
				IPlusStatement lastStatement = frag.LastStatement;
				// When the statement just generated is a counter or timer calculation, it is
				// marked as Write before the field write is appended.
				if(lastStatement.Operation == PlusOperator.OPT_COUNTER_CALC || lastStatement.Operation == PlusOperator.OPT_TIMER_CALC)
				{
					lastStatement.Write = true;
				}
				oStatement = frag.Generates(nOper, con, nativeIdentFldPtrRead, PinID.Get(PinNames.VALUE));
			}

			// The bit-set operator keeps its own operand type. Only moves get the element type
			// forced onto their first operand.
			if (nOper != PlusOperator.OPT_SETFLDI_BIT)
			{
				oStatement.Types[0] = oTyp;
			}
			con.Part.GateFacade.ConvertOperandTypes(oStatement);
			oStatement.Eno = true;
			oStatement.Cond = true;

			// Debug
			IFLDWire outConWire = con.Part.AccessHelper.GetConnection(PinNames.VALUE).Wire;
			frag.DebugInfo.ReadOperand(outConWire).Attach(outConWire, null)
				.LinkOutputOperandToRealStatement(oStatement.ToRealStatement());
			
			//--- Create: rloAfterPart -------------------------------------------------------
			con.Part.SetStatusAndRlo(rloAfterIndex, frag, true);

			// These idents are released with oStatement as the last user, so they stay reserved
			// across every statement above.
			frag.ReleaseNativeIdent(nativeIdentFldIntPtr, oStatement);
			frag.ReleaseNativeIdent(nativeIdentFldPtr, oStatement);
			frag.ReleaseNativeIdent(nativeIdentFldPtrRead, oStatement);
		}
		/// <summary>
		/// NonVariantToNativeIndirect()
		/// </summary>
		/// <param name="compilerTempIdentProvider">compilerTempIdentProvider</param>
		/// <param name="frag">frag</param>
		/// <param name="con"></param>
		/// <param name="nonVariantOperand">operand with type other than variant to convert to NativeIndirect</param>
		/// <param name="diConvertibleOperand">diConvertibleOperand</param>
		/// <param name="operandType">operandType</param>
		/// <returns>value converted to NativeIndirect Operand</returns>
		private static IOperand NonVariantToNativeIndirect(ICompilerTempIdentProvider compilerTempIdentProvider,
			IFLDPlusFragment frag, IFLDPartConnection con, IReference nonVariantOperand,
			IConvertibleOperand diConvertibleOperand, TypeClass operandType)
		{
			// TC_NULL skips the HTOI and type-id steps and hands the operand directly to the
			// indirect conversion.
			if (operandType == TypeClass.TC_NULL)
			{
				return VariantOrPointerToNativeIndirect(compilerTempIdentProvider, nonVariantOperand.Operand as IOperand, 0, false, nonVariantOperand.UId);
			}

			// A slot number of -1 is passed for the temporary pointer here.
			IReference tmpRef = compilerTempIdentProvider.GetTempPtrRef(nonVariantOperand.UId, OperandScope.OS_LOCAL, -1);

			//Create htoi for debugging, but pass the origin uid. We do not want to see or edit the 
			//value of the local ptr!
			tmpRef.UId = nonVariantOperand.UId;

			IPlusStatement htoiStatement = frag.Generates(PlusOperator.OPT_HTOI, con, tmpRef, nonVariantOperand.Operand);

			IRealStatement htoiRealStatement = htoiStatement.ToRealStatement();

			//The original operand is converted to an indirect.
			//From here on all debugging is done on this indirect. So connect the indirect
			//with the original operand and label it as used by the htoi to make it visible in Simulation,
			//Partcard,...
			diConvertibleOperand.FinalizeConvert();
			diConvertibleOperand.LinkOperandToRealStatement(htoiRealStatement);

			IStringRidHandlerForFLD ridHandler = (IStringRidHandlerForFLD) con.Net.Dependency.BlockLogicExtractionInterface.CreateStringRidHandler(compilerTempIdentProvider);
			IIdent typeIdent;
			// A type id that cannot be a single constant is computed by a generated sequence.
			// Otherwise the operand type's Rid is emitted as a UDINT constant.
			if (ridHandler.IsSequenceForRidCalculationNeeded(nonVariantOperand.Operand as IOperand))
			{
				typeIdent = ridHandler.GenerateRidCalculationSequence(nonVariantOperand, con, frag);
			}
			else
			{
				int ridValueAsInt = (int)
					(nonVariantOperand.Operand as IOperand)
					.Type.Rid;
				typeIdent =
					frag.CreateConstantRef(TypeClass.TC_UDINT, con.Net.Dependency.IdentManager,
						ridValueAsInt, "map_id");
			}

			// The type id is written into the temporary pointer after the HTOI has filled it. Only
			// after that step is the pointer converted to an indirect.
			IPlusStatement moveToLocal = frag.Generates(PlusOperator.OPT_MOVE_NATIVE_IND_PTR, con, tmpRef,
				typeIdent.ToReference(nonVariantOperand.UId));
			moveToLocal.AddEndLifetime(typeIdent);

			return VariantOrPointerToNativeIndirect(compilerTempIdentProvider, tmpRef.Operand as IOperand, 0, false,
				nonVariantOperand.UId);
		}

		private static bool OnPowerline(IFLDPartConnection preCon)
		{
			// A null connection counts as off the power rail. A connection without a wire counts
			// as on it.
			bool bOnPowerline = false;
			//--- add powerlinecondition ----
			if (preCon != null)
			{
				//--- my wire on powerline
				if ((preCon.Wire != null && preCon.Wire.Powerline) || preCon.Wire == null)
				{
					bOnPowerline = true;
				}
			}
			return bOnPowerline;
		}

		private static void SetCondFromWire(IPlusStatement st, IFLDWire enWire, IFLDPlusFragment frag)
		{
			// Statements fed directly from the power rail run unconditionally, so Cond is cleared.
			if (IsPowerRailWire(enWire, frag))
			{
				st.Cond = false;
				return;
			}
			st.Cond = true;
		}

		private static IPlusStatement Store(IFLDPartConnection outCon, IFLDPlusFragment fragment)
		{
			if (outCon == null)
			{
				throw new ArgumentNullException("outCon");
			}
			if (fragment == null)
			{
				throw new ArgumentNullException("fragment");
			}
			IFLDPlusFragment data = fragment;
			IPlusStatement oStatement = null;
			// If the wire is missing, short, commutative, split or a long simple assign, nothing
			// is stored here. The right-hand part is marked as already compiled and null is
			// returned.
			if ((outCon.Wire == null || outCon.Wire.PlusGeneratorWireData().Short) ||
				outCon.PlusGeneratorConnectionData().Commutative || outCon.PlusGeneratorConnectionData().Split ||
				outCon.Wire.PlusGeneratorWireData().LongSimpleAssign)
			{
				IFLDPart rPart = GetRightPart(outCon);
				if (rPart != null)
				{
					// The exception to this is a BOOL output with a wire reference feeding a call
					// box. That output still gets an explicit assign.
					if ((outCon.Pin.Type == TypeClass.TC_BOOL) &&
						outCon.Wire.PlusGeneratorWireData().Reference != null)
					{
						if ((rPart.GateFacade.GateType == GateTypeInternal.CallBox) ||
							(rPart.GateFacade.GateType == GateTypeInternal.PolymorphicCallBoxGate))
						{
							data.Generates(PlusOperator.OPT_ASSIGN, outCon, OperandSource.Wire);
						}
					}
					rPart.FirstLogicInGenerated = true;
					rPart.AlreadyCompiled(outCon.Wire);
				}
				return null;
			}
			// A BOOL output whose wire has no reference produces no statement, so null is
			// returned.
			if (outCon.Pin.Type == TypeClass.TC_BOOL)
			{
				if (outCon.Wire.PlusGeneratorWireData().Reference != null)
				{
					oStatement = data.Generates(PlusOperator.OPT_ASSIGN, outCon, OperandSource.Wire);
				}
			}
			else
			{
				oStatement = data.GeneratesWithType(outCon.Pin.Type, PlusOperator.OPT_MOVE, outCon,
					outCon.Wire.GetReference(), OperandSource.Wire);
			}
			return oStatement;
		}

		private static IPlusStatement StoreNegated(IFLDPartConnection con, IFLDPlusFragment fragment)
		{
			if (con == null)
			{
				throw new ArgumentNullException("con");
			}
			if (fragment == null)
			{
				throw new ArgumentNullException("fragment");
			}
			IFLDPlusFragment data = fragment;
			// The RLO is negated before the store only when the connection is negated.
			if (con.Negated)
			{
				data.Not(con);
			}
			return Store(con, data);
		}

		/// <summary>
		/// VariantOrPointerToNativeIndirect()
		/// </summary>
		/// <param name="compilerTempIdentProvider">compilerTempIdentProvider</param>
		/// <param name="variantOrPointer">variant or pointer operand to convert to native indirect</param>
		/// <param name="offset">offset of the indirect</param>
		/// <param name="isTypeSafe">flag if the indirect is typesafe</param>
		/// <param name="elementId">ID for language element</param>
		/// <returns>variantOrPointer is returned if it is no variant or pointer</returns>
		private static IOperand VariantOrPointerToNativeIndirect(ICompilerTempIdentProvider compilerTempIdentProvider,
			IOperand variantOrPointer, uint offset, bool isTypeSafe, int elementId)
		{
			// Operands that are neither variant nor pointer are returned unchanged, and no
			// indirect is created for them.
			if (variantOrPointer.Type.TypeClass != TypeClass.TC_VARIANT &&
				variantOrPointer.Type.TypeClass != TypeClass.TC_PTR)
			{
				return variantOrPointer;
			}

			INativeIndirect nativeIndirect;
			if (variantOrPointer.Type.TypeClass == TypeClass.TC_VARIANT)
			{
				int slotNumber = (variantOrPointer as ISimaticStorage).GetMember().MemoryLayout.Member.SlotNumber;
				// A variant declared in TEMP uses a local-scope temporary pointer. Any other
				// section uses instance scope.
				OperandScope operandScope = ((variantOrPointer as ISimaticStorage).Section == Section.SEC_TEMP) ?
					OperandScope.OS_LOCAL : OperandScope.OS_INSTANCE;

				IReference localPtrForVariant = compilerTempIdentProvider.GetTempPtrRef(elementId, operandScope, slotNumber);

				// Get refid out of variant to access the value.
				nativeIndirect =
					(compilerTempIdentProvider.IdentManager.IdentFactory as INativeIdentFactory)
						.CreateNativeIndirect(localPtrForVariant.Operand.RefId, offset, true, isTypeSafe,
							ParentSpecificStatement.NEVER);
			}
			else
			{
				nativeIndirect =
					(compilerTempIdentProvider.IdentManager.IdentFactory as INativeIdentFactory)
						.CreateNativeIndirect(variantOrPointer.RefId, offset, true, isTypeSafe,
							ParentSpecificStatement.NEVER);
			}
			//The nativeIndirect is created but not set.
			//As long as it is not set the localPtrForVariant is valid.
			//When it is set the Oids of the backup statements are already written
			//and changing the UId of the statements would cause an error.
			//Keep it until the final free of the compilerTempIdentProvider
			compilerTempIdentProvider.AddIdentToBeFreed(nativeIndirect);

			return nativeIndirect;
		}

		/// <summary>
		/// CounterCd - Compiles a cd operand in a counter box instruction.
		/// </summary>
		/// <param name="con">Pin connection of the cd pin.</param>
		/// <param name="fragment">Output: Code fragment that will contain generated code.</param>
		public static void CounterCd(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			// An unconnected pin or a null fragment is not an error. The method returns without
			// generating code.
			if (con == null)
			{
				// It is not violation if the cd pin has no connection.
				return;
			}
			if (fragment == null)
			{
				// It is not violation if the fragment is null because
				// the generator just calculates the non plus code.
				return;
			}
			// Only the CD pin is accepted here. Any other pin throws.
			if (con.UId.Name != PinNames.CD)
			{
				throw new PlusGeneratorException("The parameter con is not the cd pin.");
			}
			IFLDPlusFragment fld = (IFLDPlusFragment) fragment;

			// Generate the code to calc the input value.
			GenerateInputStatement(con, fld);

			// Generate S_INC or S_DEC.
			IFLDPartConnectionInternalUId dOut = PinID.Get(PinNames.OUT);
			// The counting statement is generated after the input value has been calculated, so it
			// works on that result.
			fld.Generates(PlusOperator.OPT_COUNTER_CD, con, dOut);
		}

		public static void CounterCoilOperand(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if (con == null)
			{
				// It is not violation if the pin has no connection.
				// The counter opbox just lost its input connection.
				return;
			}
			if (fragment == null)
			{
				// It is not violation if the fragment is null because
				// the generator just calculates the non plus code.
				return;
			}

			IFLDPlusFragment fld = (IFLDPlusFragment) fragment;

			// Generate the code to pipe through the rlo.

			CoilInOnly(con.Part.AccessHelper.GetConnection(PinNames.IN), fld);
			CounterCoilOperandOnly(con, fld);
		}

		/// <summary>
		/// CounterCoilOperandOnly - Compiles a cout pin connection.
		/// </summary>
		/// <param name="con">Pin connection of the cout pin.</param>
		/// <param name="frag">Output: Code frament that will contain generated code.</param>
		public static void CounterCoilOperandOnly(IFLDPartConnection con, IFLDPlusFragment frag)
		{
			if (con == null)
			{
				// It is not violation if the pin has no connection.
				// The counter opbox just lost its output connection.
				return;
			}
			if (frag == null)
			{
				// It is not violation if the fragment is null because
				// the generator just calculates the non plus code.
				return;
			}
			// The operator comes from the connection's command for this fragment type, so one
			// method serves several counter coil kinds.
			PlusOperator o = (PlusOperator) con.Command(frag.Type);
			IPlusStatement st = frag.Generates(o, con, PinID.Get(PinNames.OPERAND));

			IDebugOperand debugWithoutStateBits = frag.DebugInfo.ReadOperand(con.Wire);
			// The debug operand is attached as a COUNTER type. The counter state for status
			// display is then calculated from it and attached to the part.
			debugWithoutStateBits.Attach(con.Wire, TypeClass.TC_COUNTER, null);
			debugWithoutStateBits.LinkOutputOperandToRealStatement(st.ToRealStatement());
			frag.PartStatusCalculator.CalculateCounterState(debugWithoutStateBits).Attach(con.Part);
		}

		/// <summary>
		/// CounterCu - Compiles a cu operand in a counter box instruction.
		/// </summary>
		/// <param name="con">Pin connection of the cu pin.</param>
		/// <param name="fragment">Output: Code fragment that will contain generated code.</param>
		public static void CounterCu(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if (con == null)
			{
				// It is not violation if the cu pin has no connection.
				return;
			}
			if (fragment == null)
			{
				// It is not violation if the fragment is null because
				// the generator just calculates the non plus code.
				return;
			}
			// Only the CU pin is accepted here. Any other pin throws.
			if (con.UId.Name != PinNames.CU)
			{
				throw new PlusGeneratorException("The parameter con is not the cu pin.");
			}
			IFLDPlusFragment fld = (IFLDPlusFragment) fragment;

			// Generate the code to calc the input value.
			GenerateInputStatement(con, fld);

			// Generate S_INC or S_DEC.
			IFLDPartConnectionInternalUId dOut = PinID.Get(PinNames.OUT);
			fld.Generates(PlusOperator.OPT_COUNTER_CU, con, dOut);
		}
	}
}
