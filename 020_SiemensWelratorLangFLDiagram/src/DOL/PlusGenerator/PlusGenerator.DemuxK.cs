/*
 * Emits code for a demultiplexer part, starting from its K connection: after basic checks it
 * either hands the whole part to the instruction compiler or generates the code itself. The manual
 * path converts K to UINT and IN as needed, picks one source operand per q output and one for the
 * default en output, then emits, for each output index, a compare of K with that index followed by
 * a conditional move or conversion into that output's operand. A "K greater than the last index"
 * compare guards the default output. Debug-info convertible operands are attached to the generated
 * statements so that status and RLO can be set at the end. One convert helper carries the ENO
 * state and the temps through all steps and frees the temps last.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
	using System;
	using System.Collections.Generic;
	using DebugInfo;

	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.Extension;
	using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
	using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;

	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
	using Siemens.Welrator.Lang.Helper.MC7plus;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.MC7plus;
	using Siemens.Welrator.Lang.PLInternal;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.NativeTypes;
	using Condition = Siemens.Welrator.PlcLanguages.PLInterface.Condition;

	internal static partial class PlusGenerator
	{
		// Generate Code for a DeMUX element.
		// kcon - The input 'K' connection.
		// fragment - the plusfragment to generate into.
		public static void DemuxK(IFLDPartConnection kCon, IFLDCodeFragment fragment)
		{
			// 0. Sanity checks
			if (kCon == null)
				return;

			// A null fragment makes the call a silent no-op, just like a null kCon.
			if (fragment == null)
				return;

			// Only the K pin is accepted as entry point; a connection on any other pin of the part
			// throws.
			if (PinID.Get(PinNames.kCon).CompareTo(kCon.Pin.UId) != 0)
				throw new PlusGeneratorException("The kCon parameter does not contain the kCon pin.");

			// The cast throws if the fragment is not a plus fragment, so callers must pass one.
			IFLDPlusFragment fragment2 = (IFLDPlusFragment)fragment;

			IFLDPart demux = kCon.Part;

			// Use IC to compile this part
			if (TryIc && ICCompileHelper.IsReadyForIC(demux))
			{
				// All of the part's connections are handed over, and the early return skips the
				// whole manual path below.
				CompileWithInstructionCompiler(fragment2, demux, demux.Connections.Values);
				return;
			}
			// 1. Get frequently used connections
			var bCon = demux.AccessHelper.GetConnection(PinNames.b);
			// bCon, noCon and enCon are checked for null before use further down, while inCon is
			// used directly, so the part is expected to have an IN connection.
			var noCon = demux.AccessHelper.GetConnection(PinNames.noCon);
			var enCon = demux.AccessHelper.GetConnection(PinNames.en);
			var inCon = demux.AccessHelper.GetConnection(PinNames.@in);

			// 2. Get LanguageElementID of this Element
			int languageElementID = inCon.GetLanguageElementId();

			// Get the nametag for the original wire
			IFLDReference originalWireName = kCon.Wire.PlusGeneratorWireData().Reference;
			// 3. Create the Jumps to the False Case.
			TypeClass inputType = inCon.Type.TypeClass; // get input type from 'in'
			// The helper is created with IN's type class and keeps the ENO state and allocated
			// temps for the rest of this method.
			var convertHelper = kCon.GetNewImplicitConvertHelper(fragment2, inputType);
			// The cardinality of the first q connection gives the number of q outputs, and so the
			// number of compare and move pairs emitted.
			ushort cardinality = (ushort)kCon.Part.AccessHelper.GetConnection(PinNames.q, 0).Cardinality;

			// The jump helper collects jumps to the false case; a label is generated at the end
			// only if at least one jump was emitted.
			JumpHelper jumpHelper = new JumpHelper(kCon.Net.Dependency.IdentManager, fragment2, kCon.GetLanguageElementId());
			// A jump is only needed when the b pin is wired to something other than the power
			// rail.
			if (bCon != null && !IsPowerRailConnection(bCon, fragment2))
				jumpHelper.GenerateJump(true, true,true);

			// The noCon output counts only when its wire links at least two connections on a code
			// layer; this flag chooses where can-fail output conversions are placed.
			bool noConDefined = noCon != null && noCon.Wire != null && noCon.Wire.AccessHelper.ConnectionCount >= 2 && noCon.Wire.Layer.IsLayerCode;
			convertHelper.InitEnEno(false, noConDefined, demux, true);

			// The capacity is one more than cardinality: index i holds the source for q output i,
			// and index cardinality holds the default output's source when it exists.
			List<IIdent> operandList = new List<IIdent>(cardinality + 1);

			// Debug info for the K operand is read before the conversion so the conversion
			// callback can record into it.
			var convertible = fragment2.DebugInfo.ReadInConvertibleOperand(kCon.Wire);
			convertible.SrcOperand.Attach(kCon.Wire);

			IIdent createIdent;
			var convertIdent = originalWireName.Ident;
			bool EN = true;

			// K is always brought to UINT because every selector compare below works on UINT; the
			// converted ident comes back in createIdent.
			var ret = convertHelper.ConvertIfNeeded(kCon, convertIdent, TypeClass.UINT, BlockLogicError.CANTFETCHTYPE, out createIdent,false /* CheckForMask */, convertible.AfterConvertCallback);
			convertible.FinalizeConvertAndAttachRlo();
			// If the conversion produced an ENO, it is stored and EN is restored so later steps
			// start from the original EN.
			if (ret?.Eno == true)
				convertHelper.StoreEnoRestoreEn(EN, kCon.GetLanguageElementId());

			// From here on convertIdent is K as UINT and is used in every compare, so createIdent
			// is free to receive the converted IN.
			convertIdent = createIdent; // set the new input ident \o/

			// 3.5 Convert IN
			var convertibleIn = fragment2.DebugInfo.ReadInConvertibleOperand(inCon.Wire);
			convertibleIn.SrcOperand.Attach(inCon.Wire);
			// IN is converted without an explicit target type, and createIdent now holds the value
			// that is moved to the selected output.
			ret = convertHelper.ConvertIfNeeded(inCon, inCon.Wire.PlusGeneratorWireData().Reference.Ident, BlockLogicError.CANTFETCHTYPE, out createIdent,false /* CheckForMask */, convertibleIn.AfterConvertCallback);
			convertibleIn.FinalizeConvertAndAttachRlo();
			if (ret?.Eno == true)
				convertHelper.StoreEnoRestoreEn(EN, inCon.GetLanguageElementId());

			// The convertible operands gathered here, together with the ones for K and IN, feed
			// the demux status calculation.
			var convertList = new List<IConvertibleOperand>(cardinality);

			//	Get all destination operands and create temp operand for that are needed for a conversion in the first place
			for (int i = 0; i < cardinality; i++)
			{
				// Pins are addressed as q plus an index, so outputs are visited from 0 to
				// cardinality - 1.
				PinID pinID = new NumberedPinID(PinNames.q, i);
				var truncCon = demux.AccessHelper.GetConnection(pinID);
				var outWire = truncCon.Wire;
				var destOperand = outWire.PlusGeneratorWireData().Reference.Operand;

				bool canFail = convertHelper.IsCanFailType(inputType, destOperand.Type.TypeClass);

				// Write back output needsConversion
				if (convertHelper.OutputNeedsConversion(destOperand, BlockLogicError.CANTFETCHTYPE, demux) && canFail && noConDefined)
				{
					// This branch applies only when the output needs a conversion that can fail
					// and noCon is wired: the conversion into a temp is emitted before any
					// compare, so it runs whatever K is.
					var destTypeClass = destOperand.Type.TypeClass;
					var tempDestIdent = convertHelper.GetTemp(destTypeClass);

					IConvertibleOperand convertibleOutput = fragment2.DebugInfo.ReadOutConvertibleOperand(outWire, createIdent);
					var destConvertStmt = convertHelper.ConvertOutput(truncCon, tempDestIdent as IOperand, destTypeClass, createIdent, convertibleOutput.AfterConvertCallback);
					// Cond is false, so this conversion does not depend on a compare result.
					destConvertStmt.Cond = false;
					convertHelper.StoreEnoRestoreEn(EN, outWire.GetReverseLookupUId());
					// The temp, not the raw IN value, becomes the source that the later move
					// copies into this output.
					operandList.Add(tempDestIdent);
					convertibleOutput.FinalizeConvertAndAttachRlo();
					convertibleOutput.DestOperand.Attach(outWire);

					convertList.Add(convertibleOutput);
				}
				else
				{
					// Without a pre-conversion the output takes the converted IN value directly.
					operandList.Add(createIdent);
				}
			}

			// The default output is taken from the en connection and counts only when its wire
			// links at least two connections on a code layer.
			bool defaultConDefined = enCon != null && enCon.Wire != null && enCon.Wire.AccessHelper.ConnectionCount >= 2 && enCon.Wire.Layer.IsLayerCode;
			//	do the same shit for the default output, but not unconditional since default is connected
			IFLDWire defaultOutWire = null;
			IOperand destDefaultOperand = null;
			IConvertibleOperand convertibleDefaultOutput = null;
			if (defaultConDefined)
			{
				// This is the same wire as enCon.Wire, which was checked just above.
				defaultOutWire = demux.AccessHelper.GetConnection(PinNames.en).Wire;
				destDefaultOperand = defaultOutWire.PlusGeneratorWireData().Reference.Operand;

				// The default output follows the same pre-conversion rule as the q outputs, and
				// its source goes into the slot at index cardinality.
				bool canFail = convertHelper.IsCanFailType(inputType, destDefaultOperand.Type.TypeClass);

				// Write back output needsConversion
				if (convertHelper.OutputNeedsConversion(destDefaultOperand, BlockLogicError.CANTFETCHTYPE, demux) && canFail && noConDefined)
				{
					var destTypeClass = destDefaultOperand.Type.TypeClass;
					var tempDestIdent = convertHelper.GetTemp(destTypeClass);

					convertibleDefaultOutput = fragment2.DebugInfo.ReadOutConvertibleOperand(defaultOutWire, createIdent);
					var destConvertStmt = convertHelper.ConvertOutput(enCon, tempDestIdent as IOperand, destTypeClass, createIdent, convertibleDefaultOutput.AfterConvertCallback);
					destConvertStmt.Cond = false;
					convertHelper.StoreEnoRestoreEn(EN, defaultOutWire.GetReverseLookupUId());
					operandList.Add(tempDestIdent);
					convertibleDefaultOutput.FinalizeConvertAndAttachRlo();
					convertibleDefaultOutput.DestOperand.Attach(defaultOutWire);
				}
				else
				{
					// The default slot gets the plain IN value when no temp is needed.
					operandList.Add(createIdent);
				}
			}

			for (int i = 0; i < cardinality; i++)
			{
				// Each iteration emits a compare of K with the constant i; for cardinality 3 these
				// are K == 0, K == 1 and K == 2, each followed by the statement for that output.
				var plusStatement = fragment2.GeneratesWithCondition(Condition.EQUALS, TypeClass.UINT, PlusOperator.L_T, kCon, convertIdent.ToReference(kCon.GetLanguageElementId()));
				// The constant i goes into operand slot 1 as a WORD-sized UINT.
				fragment2.GenerateConstantOperand(kCon, plusStatement, 1, i, TypeClass.UINT, OperandWidth.WORD);
				// The constant's lifetime ends with this compare because nothing else reads it.
				plusStatement.AddEndLifetime(plusStatement.Operands[1].Operand);

				var realWire = demux.AccessHelper.GetWire(PinNames.q, i);
				var destOperand = realWire.PlusGeneratorWireData().Reference.Operand;
				var destPlusReference = destOperand.ToReference(realWire.GetReverseLookupUId());
				// The source is either the pre-converted temp or the converted IN chosen in the
				// first loop.
				var srcIdentReference = operandList[i].ToReference(languageElementID);

				IPlusStatement destStatement;
				IConvertibleOperand convertibleOutput;
				// A conversion is emitted here, conditionally, when it cannot fail or when noCon
				// is not wired; the other can-fail case was already pre-converted into a temp.
				bool destCanFail = convertHelper.IsCanFailType(inputType, destOperand.Type.TypeClass);
				// we have a conversion that may be generated directly
				if (convertHelper.OutputNeedsConversion(destOperand, BlockLogicError.CANTFETCHTYPE, demux) && (!destCanFail || !noConDefined))
				{
					// generate the real conversion
					convertibleOutput = fragment2.DebugInfo.ReadOutConvertibleOperand(realWire, srcIdentReference.Operand);
					destStatement = convertHelper.ConvertOutput(kCon, destOperand, destOperand.Type.TypeClass, srcIdentReference.Operand, convertibleOutput.AfterConvertCallback);
					convertibleOutput.FinalizeConvertAndAttachRlo();
				}
				else // generate only a move with a condition
				{
					// The move's kind depends on the destination's real type, with the unordered
					// proxy type used for plain moves.
					TypeClass realStatementType = kCon.Net.Dependency.IdentInfo.TypeFromIdent(destOperand);
					var proxyType = kCon.Net.Dependency.IdentInfo.UnorderedTypeFromType(realStatementType);
					IPlusStatement moveStatement;
					// TIME and S5TIME use T_XMOV, which also takes a constant built from the
					// destination type's Rid.
					if (realStatementType == TypeClass.S5TIME || realStatementType == TypeClass.TIME)
					{
						int typeId = (int)destOperand.Type.Rid;
						var typeSize = fragment2.CreateConstantRef(TypeClass.INT, kCon.Net.Dependency.IdentManager, typeId, "map_id");
						moveStatement = fragment2.Generates(PlusOperator.T_XMOV, kCon, typeSize, destPlusReference, srcIdentReference);
						moveStatement.AddEndLifetime(typeSize);
						moveStatement.Eno = true;
					}
					else if (realStatementType == TypeClass.STRING || realStatementType == TypeClass.WSTRING)
					{
						// special handling for strings - check move_{d|s}i
						moveStatement = fragment2.GeneratesWithType(realStatementType, PlusOperator.M_XMOV, kCon, destPlusReference, srcIdentReference);
						moveStatement.Types[1] = realStatementType;
					}
					else
					{
						moveStatement = fragment2.GeneratesWithType(proxyType, PlusOperator.MOVE, kCon, destPlusReference, srcIdentReference);
					}
					var realMoveStmt = moveStatement.ToRealStatement();

					convertibleOutput = fragment2.DebugInfo.ReadOutConvertibleOperand(realWire, destPlusReference.Operand);
					convertibleOutput.FinalizeConvert();
					convertibleOutput.LinkOperandToRealStatement(realMoveStmt);
					// IN's debug operand is linked to each move, so IN's status reflects every
					// output that copies it.
					convertibleIn.LinkOperandToRealStatement(realMoveStmt);

					destStatement = moveStatement;
				}

				// Cond true makes the statement run only when the preceding compare holds.
				destStatement.Cond = true;

				convertibleOutput.DestOperand.Attach(realWire);
				convertList.Add(convertibleOutput);
			}

			// default case
			if (defaultConDefined || noConDefined)
			{
				// The default compare is K > cardinality - 1; for cardinality 3 it catches every K
				// of 3 or more.
				var defaultStatement = fragment2.GeneratesWithCondition(Condition.GREATER, TypeClass.UINT, PlusOperator.L_T, kCon, convertIdent.ToReference(kCon.GetLanguageElementId()));
				// It is emitted when noCon is wired even without a default output, since ROL_DW
				// comes after it.
				fragment2.GenerateConstantOperand(kCon, defaultStatement, 1, cardinality - 1, TypeClass.UINT, OperandWidth.WORD);
				defaultStatement.AddEndLifetime(defaultStatement.Operands[1].Operand);
			}

			if (defaultConDefined)
			{
				IPlusStatement destStatement;
				bool destCanFail = convertHelper.IsCanFailType(inputType, destDefaultOperand.Type.TypeClass);
				// we have a conversion that may be generated directly
				if (convertHelper.OutputNeedsConversion(destDefaultOperand, BlockLogicError.CANTFETCHTYPE, demux) && (!destCanFail || !noConDefined))
				{
					// generate the real conversion
					convertibleDefaultOutput = fragment2.DebugInfo.ReadOutConvertibleOperand(defaultOutWire, operandList[cardinality]);
					// The default output's source is the slot at index cardinality filled in the
					// first part.
					destStatement = convertHelper.ConvertOutput(enCon, destDefaultOperand, destDefaultOperand.Type.TypeClass, operandList[cardinality], convertibleDefaultOutput.AfterConvertCallback);
					convertibleDefaultOutput.FinalizeConvertAndAttachRlo();
				}
				else // generate only a move with a condition
				{
					TypeClass realStatementType = kCon.Net.Dependency.IdentInfo.TypeFromIdent(destDefaultOperand);
					var proxyType = kCon.Net.Dependency.IdentInfo.UnorderedTypeFromType(realStatementType);
					IPlusStatement moveStatement;
					if (realStatementType == TypeClass.S5TIME || realStatementType == TypeClass.TIME)
					{
						int typeId = (int)destDefaultOperand.Type.Rid;
						var typeSize = fragment2.CreateConstantRef(TypeClass.INT, kCon.Net.Dependency.IdentManager, typeId, "map_id");
						moveStatement = fragment2.Generates(PlusOperator.T_XMOV, kCon, typeSize, destDefaultOperand.ToReference(defaultOutWire.GetReverseLookupUId()), operandList[cardinality].ToReference(inCon.GetLanguageElementId()));
						moveStatement.AddEndLifetime(typeSize);
					}
					else if (realStatementType == TypeClass.STRING || realStatementType == TypeClass.WSTRING)
					{
						// special handling for strings - check move_{d|s}i
						moveStatement = fragment2.GeneratesWithType(realStatementType, PlusOperator.M_XMOV, kCon, destDefaultOperand, operandList[cardinality]);
						moveStatement.Types[1] = realStatementType;
					}
					else
					{
						// References use en's element id for the destination and IN's for the
						// source.
						moveStatement = fragment2.GeneratesWithType(proxyType, PlusOperator.MOVE, kCon, destDefaultOperand.ToReference(enCon.GetLanguageElementId()), operandList[cardinality].ToReference(inCon.GetLanguageElementId()));
					}

					convertibleDefaultOutput = fragment2.DebugInfo.ReadOutConvertibleOperand(defaultOutWire, destDefaultOperand);
					convertibleDefaultOutput.FinalizeConvert();

					destStatement = moveStatement;
				}

				convertibleDefaultOutput.DestOperand.Attach(defaultOutWire);
				// The link is made after either branch, so both conversion and move statements are
				// tied to the default output's debug info.
				convertibleDefaultOutput.LinkOperandToRealStatement(destStatement.ToRealStatement());
				destStatement.Cond = true;
			}

			// ROL_DW is emitted after the default handling only when noCon is wired, tagged with
			// the part's UId.
			if (noConDefined)
				fragment2.Generate(PlusOperator.ROL_DW, kCon.Part.UId);

			// The calculator stays null when no RLO is wanted, and that null is passed on to
			// SetStatusAndRlo.
			IDebugOperand statusCalculator = null;
			if (demux.ShouldRloBeCalculated())
			{
				// Calculate RLO for DeMux element
				statusCalculator = fragment2.PartStatusCalculator.CalculateDemux(TypeClass.UINT, convertible, convertibleIn, convertList, convertibleDefaultOutput);
			}

			// at last we need to check, if we have a genius backup from ENO handling
			convertHelper.AndEno(demux.UId);

			//	We have generated jump, so we need a Label for them, if not the label operand will be default
			if (jumpHelper.GeneratedJumpCount > 0)
				jumpHelper.GenerateLabel();

			// Status and RLO are set after the label, so they cover the statements generated
			// above.
			demux.SetStatusAndRlo(statusCalculator, fragment2);

			// clean up used temps
			convertHelper.FreeUsedNatives();
		}
	}
}
