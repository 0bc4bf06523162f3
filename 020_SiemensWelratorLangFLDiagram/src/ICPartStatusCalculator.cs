/*
 * Computes debug status values for function-diagram parts by checking the part's gate and passing
 * the actual work to an injected IPartStatusCalculator. CalculatePreGate handles compare gates
 * only. It builds a pair of operands and negates one side when the part's outgoing line connection
 * is negated. CalculateStatus takes operands from the list by fixed position for each gate type,
 * and reads the part's type template values as type-class arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.
FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class ICPartStatusCalculator : IICPartStatusCalculator
	{
		/// <summary>
		/// Performs all negation and gate-specific calculations. The constructor stores it without
		/// a null check.
		/// </summary>
		private readonly IPartStatusCalculator m_PartStatusCalculator;

		public ICPartStatusCalculator (IPartStatusCalculator partStatusCalculator)
		{
			this.m_PartStatusCalculator = partStatusCalculator;
		}

		public PartStatusAndRlo CalculatePreGate (IFLDPart part, IDebugOperand rlo)
		{
			if (null == part)
				throw new ArgumentNullException ("part");

			if ((null == rlo))
				throw new ArgumentNullException ("rlo");

			// Any gate that is not a compare gate gets a pair of two nulls.
			if (part.Gate is IFLDCompareGate) {
                // A compare whose source type is, for example, T_DTL goes to CalculateCompareDTL.
                // A compare on any type not listed here, such as an integer, goes to the general
                // path.
                if (part.SrcType == TypeClass.T_Date || part.SrcType == TypeClass.T_Time || part.SrcType == TypeClass.T_DTime || part.SrcType == TypeClass.T_Date_And_Time || part.SrcType == TypeClass.T_DTL || part.SrcType == TypeClass.T_LDT)
					return this.CalculateCompareDTL (part, rlo);

				return this.CalculatePreGateStatusAndRlo (part, rlo);
			}

			return new PartStatusAndRlo (null, null);
		}

		private PartStatusAndRlo CalculateCompareDTL (IFLDPart part, IDebugOperand rlo)
		{
			// For date/time compares the unchanged rlo goes first and the negated value second.
			// This is the reverse of CalculatePreGateStatusAndRlo.
			if (part.AccessHelper.GetLineOutConnection ().Negated)
				return new PartStatusAndRlo (rlo, this.m_PartStatusCalculator.Negate (rlo));

			return new PartStatusAndRlo (rlo, rlo);
		}

		private PartStatusAndRlo CalculatePreGateStatusAndRlo (IFLDPart part, IDebugOperand rlo)
		{
			// Here the negated value goes first and the unchanged rlo second.
			if (part.AccessHelper.GetLineOutConnection ().Negated)
				return new PartStatusAndRlo (this.m_PartStatusCalculator.Negate (rlo), rlo);

			return new PartStatusAndRlo (rlo, rlo);
		}

		public IDebugOperand CalculateStatus (IFLDPart part, IList<IConvertibleOperand> operands)
		{
			if (null == part)
				throw new ArgumentNullException ("part");

			if (null == operands)
				throw new ArgumentNullException ("operands");

			// Stays null for any gate type without a case below.
			IDebugOperand retVal = null;

			switch (part.Gate.Type) {
				case GateTypeInternal.T_Diff:
					{
						// Positions are fixed: time, date, destination. The list must hold at
						// least three entries.
						IConvertibleOperand timeOp = operands [0];
						IConvertibleOperand dateOp = operands [1];
						IConvertibleOperand destOp = operands [2];
						retVal = this.m_PartStatusCalculator.CalculateT_Diff (
							timeOp,
							dateOp,
							destOp,
							part.GetTypeTemplateValue ("date_type").TypeClass,
							part.GetTypeTemplateValue ("time_type").TypeClass);
					}
					break;

				case GateTypeInternal.T_Add:
					{
						IConvertibleOperand timeOp = operands [0];
						IConvertibleOperand dateOp = operands [1];
						IConvertibleOperand destOp = operands [2];
						retVal = this.m_PartStatusCalculator.CalculateT_Add (
							timeOp,
							dateOp,
							destOp,
							part.GetTypeTemplateValue ("date_type").TypeClass,
							part.GetTypeTemplateValue ("time_type").TypeClass);
					}
					break;

				case GateTypeInternal.T_Sub:
					{
						var timeOp = operands [0];
						var dateOp = operands [1];
						var destOp = operands [2];

						retVal = this.m_PartStatusCalculator.CalculateT_Sub (
							timeOp,
							dateOp,
							destOp,
							part.GetTypeTemplateValue ("date_type").TypeClass,
							part.GetTypeTemplateValue ("time_type").TypeClass);
					}
					break;

				case GateTypeInternal.T_Comp:
					{
						var timeOp = operands [0];
						var dateOp = operands [1];
						// T_Comp uses two operands and only the date_type template.
						retVal = this.m_PartStatusCalculator.CalculateT_Comp (timeOp, dateOp, part.GetTypeTemplateValue ("date_type").TypeClass);
					}

					break;
				case GateTypeInternal.T_Combine:
					{
						var timeOp = operands [0];
						var dateOp = operands [1];
						var dtOp = operands [2];
						// T_Combine passes time_type before date_type, which is the opposite order
						// from T_Diff, T_Add and T_Sub.
						retVal = this.m_PartStatusCalculator.CalculateT_Combine (timeOp, dateOp, dtOp, part.GetTypeTemplateValue ("time_type").TypeClass, part.GetTypeTemplateValue ("date_type").TypeClass);
					}

					break;
				case GateTypeInternal.Runtime:
					// Only the DestOperand of the first operand is used.
					retVal = this.m_PartStatusCalculator.CalculateRuntime (operands [0].DestOperand);
					break;
				case GateTypeInternal.GetBlockName:
					{
						var objOp = operands [0];
						var nameOp = operands [1];
						// The name operand is passed before the object operand, which reverses
						// their list order, and the type classes are fixed rather than read from
						// templates.
						retVal = this.m_PartStatusCalculator.CalculateGetBlockName (nameOp, TypeClass.T_Char , objOp, TypeClass.T_Object );
					}
					break;
				case GateTypeInternal.Min:
				case GateTypeInternal.Max:
					{
					var destOp = operands.Last ();
					// Entries are compared with the last one by reference, so any entry that is
					// the same instance as the last is also dropped. For [a, b, c], the inputs are
					// [a, b] and the destination is c. An empty list makes Last throw.
					var inputOps = operands.Where (op => op != operands.Last ()).ToList ();
					retVal = this.m_PartStatusCalculator.CalculateMinMax (part.GetTypeTemplateValue ("value_type").TypeClass, inputOps, destOp);
					}
					break;
				case GateTypeInternal.Limit:
					{
						// Limit expects the order minimum, input, maximum.
						var minOp = operands [0];
						var inOp = operands [1];
						var maxOp = operands [2];
						retVal = this.m_PartStatusCalculator.CalculateLimit (part.GetTypeTemplateValue ("value_type").TypeClass, minOp, inOp, maxOp);
					}
					break;
			}
			return retVal;
		}
	}
}
