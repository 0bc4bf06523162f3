/*
 * Builds the statement for a one-operand calculation node. It checks its arguments, runs the base
 * generation and may convert the first child's output to the operand type. It then emits the
 * operator statement through an overridable hook, so subclasses change only how that statement is
 * formed. When implicit conversion is enabled and the operand comes from an input wire, that
 * wire's debug conversion data is finalized and linked to the emitted statement.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
	internal class UnaryOpNode : OpNode
	{
		public UnaryOpNode(CalcOps op, CalcCompiler calcCompiler) : base(op, calcCompiler)
		{
		}

		public override IPlusStatement Generate(IFLDPlusFragment frag, IFLDPartConnection con, ICalcCompilerDebugInfo debugInfo)
		{
			if (frag == null)
			{
				throw new ArgumentNullException("frag");
			}
			if (con == null)
			{
				throw new ArgumentNullException("con");
			}
			base.Generate(frag, con, debugInfo);
			IIdent operand = First.Output;
			IImplicitConvertHelper helper = con.GetNewImplicitConvertHelper(frag, OperandType);
			IConvertibleOperand convertibleOperand = null;
			if (FLDUnitCompilerImplHelper.ImplicitConvertEnabled)
			{
				InputNode inputNode = First as InputNode;
				IFLDPartConnection con2 = (inputNode != null) ? inputNode.InConnection : null;
				AfterConvertCallback afterConvertCallback = (con2 == null) ? null : debugInfo.GetConvertCallback(con2.Wire.UId);
				// The input wire's connection is used in place of the node's own connection when
				// one exists, and any conversion statement is posted before the operator
				// statement.
				IPlusStatement plusStatement = helper.ConvertIfNeeded(con2 ?? con, operand, BlockLogicError.CALC_COMPABORT, out operand, true, afterConvertCallback, true);
				if (plusStatement != null)
				{
					this.PostGen(plusStatement, con, frag);
				}
				// Only an operand read directly from an input node has a wire whose debug data can
				// be finalized.
				if (con2 != null)
				{
					convertibleOperand = debugInfo.GetConvertibleOperand(con2.Wire.UId);
					debugInfo.FinalizeConvertAndAttachRlo(con2.Wire.UId);
				}
			}
			PlusOperator plusOperator = this.Operator();
			IPlusStatement plusStatement2 = this.GenStatement(frag, con, plusOperator, operand.ToReference(this.GetLanguageElemenIdFromNodeOrPart(con.Part)));
			// Slot 1 is overwritten with the connection's output type only when the statement
			// holds more than one type, and slot 0 keeps its generated value.
			if (plusStatement2.Types.Length > 1)
			{
				plusStatement2.Types[1] = CalcNode.OType(con);
			}
			// Natives reserved by the conversion helper are released only after the operator
			// statement exists and before the gate facade adjusts the operand types.
			helper.FreeUsedNatives();
			con.Part.GateFacade.ConvertOperandTypes(plusStatement2);
			if (convertibleOperand != null)
			{
				convertibleOperand.LinkOperandToRealStatement(plusStatement2.ToRealStatement());
			}
			this.PostGen(plusStatement2, con, frag);
			return plusStatement2;
		}

		protected virtual IPlusStatement GenStatement(IFLDPlusFragment frag, IFLDPartConnection con, PlusOperator op, IReference in1)
		{
			return frag.GeneratesWithType(CalcNode.OType(con), op, con, new object[]
			{
				Output,
				in1
			});
		}

		/// <summary>
		/// Uses the wire id of the last child when that child is an input node, and otherwise falls
		/// back to the part's own id.
		/// </summary>
		private int GetLanguageElemenIdFromNodeOrPart(IFLDPart part)
		{
			InputNode inputNode = Last as InputNode;
			if (inputNode != null)
			{
				return inputNode.InConnection.Wire.GetReference().UId;
			}
			return part.UId;
		}
	}
}
