/*
 * Generates code for a box with two inputs, IN1 and IN2, and one output, OUT, and checks the node
 * tree such a box may have. BinaryIn1 resolves the operator, the two input wires and the source
 * and destination type classes, and sets up the debug operands. It then calls GenBinary and
 * afterwards releases the conversion helper's natives and resets its L stack. GenBinary converts
 * the operands, emits the typed statement and links the debug info. For div, mod and sub it also
 * computes an RLO status. CheckSons and CheckTypes replace the base checks used by CheckNode.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
	internal class BinaryGate : EnBoxGate, IFLDBinaryGate, IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
		#region Constructors (1) 

		/// <summary>
		/// The base constructor receives the family before this null check runs; both selectors are
		/// built from the family's type.
		/// </summary>
		public BinaryGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
			if (family == null)
			{
				throw new ArgumentNullException("family");
			}
			PartSelector = new PartSelectorPartAndNotPart(family.Type);
			WireSelector = new WireSelectorWireAndNotWire(family.Type);
		}

		#endregion Constructors 

		#region Methods (10) 

		// Public Methods (6) 

		public override TypeClass ConvertVoidOperandType(IFLDPart part, IPlusStatement plusStatement)
		{
		  // The statement needs at least three operands; the ident at index 2 decides the unsigned
		  // type class returned.
		  return part.Net.Dependency.IdentInfo.UnsignedTypeFromIdent(plusStatement.Operands[2].Operand);
		}

		/// <summary>
		/// Returns false; derived gates can override this to ask for a jump when EN is generated.
		/// </summary>
		public virtual bool JumpIsRequiredForENGeneration()
		{
			return false;
		}

		/// <summary>
		/// A null connection or fragment makes this a no-op. The fragment must be an
		/// IFLDPlusFragment or the cast throws.
		/// </summary>
		public virtual void BinaryIn1(IFLDPartConnection con, IFLDCodeFragment fragment)
		{
			if (con == null)
			{
				return;
			}
			if (fragment == null)
			{
				return;
			}
			var frag = (IFLDPlusFragment)fragment;
			var op = (PlusOperator)con.Command(frag.Type);
			if (op == PlusOperator.undef)
			{
				throw new PlusGeneratorException("Operator undef in invalid.");
			}
			// IN1 and IN2 are looked up by pin name and index on the part that owns the
			// connection.
			var inP1Con = con.Part.AccessHelper.GetConnection(PinNames.IN, 1);
			var in1Wire = inP1Con.Wire;

			var inP2Con = con.Part.AccessHelper.GetConnection(PinNames.IN, 2);
			var in2Wire = inP2Con.Wire;

			var srcTyp1 = con.Part.SrcType.HWTypeToBaseType();
			var destTyp1 = con.Part.DestType.HWTypeToBaseType();

			// A zero source type means the part has none set. It then falls back to the type of
			// the operand referenced by this connection's wire, if there is one.
			if (srcTyp1 == 0 && con.Wire.PlusGeneratorWireData().Reference.Operand != null)
			{
				srcTyp1 = con.Wire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass.HWTypeToBaseType();
			}
			// Only a part with more than one type takes its missing destination type from the
			// operand on the IN2 wire.
			if (destTyp1 == 0 && con.Part.NumberOfTypes > 1)
			{
				destTyp1 = in2Wire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass.HWTypeToBaseType();
			}

			var isReal = PlusGenerator.PlusGenerator.IsAnyReal(srcTyp1);

			// For example, neg on a source for which IsAnyReal holds becomes neg_real, while other
			// source types keep neg.
			if (op == PlusOperator.neg && isReal)
			{
			  op = PlusOperator.neg_real;
			}

			var in1 = in1Wire.PlusGeneratorWireData().Reference.Ident;
			var in2 = in2Wire.PlusGeneratorWireData().Reference.Ident;

			// The input debug operands are created and attached to their wires here so that
			// GenBinary can finalize them and link them to the emitted statement.
			var debugInfoIn1 = frag.DebugInfo.ReadInConvertibleOperand(in1Wire);
			var debugInfoIn2 = frag.DebugInfo.ReadInConvertibleOperand(in2Wire);

			debugInfoIn1.SrcOperand.Attach(in1Wire);
			debugInfoIn2.SrcOperand.Attach(in2Wire);

			GenBinary(con, frag, op, in1, in2, srcTyp1, destTyp1, inP1Con, inP2Con, out var convertHelper, debugInfoIn1, debugInfoIn2);

			// The identifier manager's L stack goes back to its initial state once the statement
			// exists.
			convertHelper?.FreeUsedNatives();
			convertHelper?.IdentManager.ResetLStackToInit();
		}

		/// <summary>
		/// BinaryIn1 passes its destination type as srcTyp2. Storage for OUT is set up before
		/// either input is converted.
		/// </summary>
		public virtual IPlusStatement GenBinary(IFLDPartConnection con, IFLDPlusFragment frag, PlusOperator op, IIdent in1, IIdent in2, TypeClass srcTyp1, TypeClass srcTyp2, IFLDPartConnection input1Con, IFLDPartConnection input2Con, out IImplicitConvertHelper compilerConvertHelper, IConvertibleOperand in1ConvertOperand, IConvertibleOperand in2ConvertOperand)
		{
			if (input1Con == null)
			{
				throw new ArgumentNullException("input1Con");
			}
			if (input2Con == null)
			{
				throw new ArgumentNullException("input2Con");
			}
			IFLDPart part = con.Part;
			IFLDPartConnection con2 = part.AccessHelper.GetConnection(PinNames.OUT);
			compilerConvertHelper = con.GetNewImplicitConvertHelper(frag, srcTyp1);
			compilerConvertHelper.SetUpStorage(part, con2.Wire.PlusGeneratorWireData().Reference.Operand, out var helperDummyOut, BlockLogicError.ImplicitConversionNotPossible, true);
			var iPlusStatement = compilerConvertHelper.ConvertIfNeeded(input1Con, in1, BlockLogicError.ImplicitConversionNotPossible, out in1, reuseExisting: true, in1ConvertOperand.AfterConvertCallback, true);
			// IN2 may reuse an existing conversion only when IN1 produced no conversion statement.
			compilerConvertHelper.ConvertIfNeeded(input2Con, in2, BlockLogicError.ImplicitConversionNotPossible, out in2, iPlusStatement == null, in2ConvertOperand.AfterConvertCallback, true);
			//Due to optimization reasons, we need to convert edge directly after conversion of the operand, not only after the command like we do with the other commands
			in1ConvertOperand.FinalizeConvertAndAttachRlo();
			in2ConvertOperand.FinalizeConvertAndAttachRlo();
			// The statement is typed by srcTyp1 and writes into the helper's output storage rather
			// than straight into the OUT operand. The inputs are the converted idents, referenced
			// by their wires' reverse-lookup ids.
			IPlusStatement statement = frag.GeneratesWithType(srcTyp1, op, con, helperDummyOut.ToReference(con2.GetLanguageElementId()), in1.ToReference(input1Con.Wire.GetReverseLookupUId()), in2.ToReference(input2Con.Wire.GetReverseLookupUId()));
			statement.NoInterrupt = con.Part.Gate.NonInteruptable();
			PlusGenerator.PlusGenerator.CheckEnEno(con, statement, frag);
			IRealStatement realStatement = statement.ToRealStatement();
			in1ConvertOperand.LinkOperandToRealStatement(realStatement);
			in2ConvertOperand.LinkOperandToRealStatement(realStatement);
			// The output debug operand wraps the helper storage. AfterFunction gets its callback
			// so the copy from that storage to the OUT wire is recorded.
			IConvertibleOperand convertibleOperand = frag.DebugInfo.ReadOutConvertibleOperand(con2.Wire, helperDummyOut);
			compilerConvertHelper.AfterFunction(con2, convertibleOperand.AfterConvertCallback);
			convertibleOperand.FinalizeConvertAndAttachRlo();
			convertibleOperand.DestOperand.Attach(con2.Wire);
			convertibleOperand.LinkOperandToRealStatement(realStatement);
			con.Part.GateFacade.ConvertOperandTypes(statement);
			compilerConvertHelper.FreeUsedNatives();
			IDebugOperand rlo = null;
			// RLO is computed only when the part asks for it and the operator is one CalculateRlo
			// supports; otherwise null is passed on.
			if (part.ShouldRloBeCalculated() && CanCalculateRlo(op))  
			{
			  rlo = CalculateRlo(frag.PartStatusCalculator, op, srcTyp1, convertibleOperand, in1ConvertOperand, in2ConvertOperand);
			}
			part.SetStatusAndRlo(rlo, frag, statement.Eno);
			return statement;
		}

		/// <summary>
		/// BoxGate.NodeCountOK compares the son count with this value; any other count gives error
		/// code 32 from NodeErrorcode.
		/// </summary>
		public override int NoOfNodes(IFLDPartAttributes partAttributes)
		{
			return 4;
		}

		public override int NodeErrorcode()
		{
			return 32;
		}

		// Protected Methods (2) 

		protected override ErrorMessage CheckTypes(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt)
		{
			if (current == null)
			{
				throw new ArgumentNullException("current");
			}
			// An ANY31 source on an extensible-input family is rejected with code 34.
			if (current.SrcType == TypeClass.ANY31 && current.FamilyType == FamilyType.ExtensibleInput)
			{
				return new ErrorMessage(null, 34, current.GateType.ToString(), gt.ToString());
			}
			return errorMessage;
		}

		/// <summary>
		/// Unlike the base version, this ignores an incoming error, does not call CheckNode on
		/// sons, and requires every son after the first to be a contact whatever its pin type is.
		/// </summary>
		protected override ErrorMessage CheckSons(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt, ref IFLDNode son)
		{
			if (current == null)
			{
				throw new ArgumentNullException("current");
			}
			son = current.First;
			if (!son.IsSetBoxNodeOrLeaf())
			{
				return new ErrorMessage(null, 33, son.GateType.ToString(), gt.ToString());
			}
			// Walks the siblings through Right, so when every son passes, the ref son is left
			// null.
			while ((son = son.Right) != null)
			{
				if (son.GateType != GateTypeInternal.Contact)
				{
					return new ErrorMessage(null, 34, son.GateType.ToString(), gt.ToString());
				}
			}
			return errorMessage;
		}


		// Private Methods (2) 

		private static bool CanCalculateRlo(PlusOperator operation)
		{
			// These three operators are exactly the cases CalculateRlo handles, so GenBinary never
			// reaches its default throw.
			return operation == PlusOperator.div || operation == PlusOperator.mod ||
				   operation == PlusOperator.sub;
		}

		private static IDebugOperand CalculateRlo(IPartStatusCalculator statusCalculator, PlusOperator operation, TypeClass type, IConvertibleOperand dest, IConvertibleOperand in1, IConvertibleOperand in2)
		{
			switch (operation)
			{
				case PlusOperator.div:
					return statusCalculator.CalculateDiv(type, dest, in1, in2);
				case PlusOperator.mod:
					return statusCalculator.CalculateMod(type, dest, in1, in2);
				case PlusOperator.sub:
					return statusCalculator.CalculateSub(type, dest, in1, in2);
				default:
					throw new PlusGeneratorException(string.Format("Unable to calculate RLO for '{0}'.", operation));
			}
		}

		#endregion Methods 

		/// <summary>
		/// A null factory throws; otherwise the factory's binary-gate check is returned.
		/// </summary>
		public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
		{
			if (factory == null)
				throw new ArgumentNullException("factory");

			return factory.GetBinaryGateCheck();
		}
	}
}
