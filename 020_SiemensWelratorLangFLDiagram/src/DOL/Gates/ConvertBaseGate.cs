using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.FLDiagram.Compiler.SanityCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Gates.Boxes;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GateTypeInternal = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
	/// <summary>
	/// class for FBD Convert Box
	/// </summary>
	internal class ConvertBaseGate : EnBoxGate
	{
		#region constructor
		//**************************************

        /// <summary>
        /// Constructor for FBD Convert Box
        /// </summary>
        /// <param name="family"></param>
        /// <param name="type"></param>
        public ConvertBaseGate(IFLDFamily family, GateTypeInternal type)
			: base(family, type)
		{
            if (family == null)
            {
                throw new System.ArgumentNullException("family");
            }
			// These selectors replace the ones chosen by EnBoxGate for every family type, not only
			// for Unary families.
			PartSelector = new PartSelectorPartAndNotPart(family.Type);
			WireSelector = new WireSelectorWireAndNotWire(family.Type);
		}

		//**************************************
		#endregion //constructor	

		#region  public methods
		//**************************************

		/// <summary>
		/// Can calculate rlo.
		/// </summary>
		/// <param name="operation">The operation.</param>
		/// <returns></returns>
		public static bool CanCalculateRlo(CodeGenPlus.DOLExternal.MC7plus.PlusOperator operation)
		{
			// This must list the same operators that CalculateRlo handles; any operator accepted
			// here but missing there throws ArgumentException.
			return operation == CodeGenPlus.DOLExternal.MC7plus.PlusOperator.F_TO_D ||
				   operation == CodeGenPlus.DOLExternal.MC7plus.PlusOperator.I_TO_R ||
				   operation == CodeGenPlus.DOLExternal.MC7plus.PlusOperator.D_TO_R ||
				   operation == CodeGenPlus.DOLExternal.MC7plus.PlusOperator.F_TO_R ||
				   operation == CodeGenPlus.DOLExternal.MC7plus.PlusOperator.CONVERT ||
				   operation == CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_CONV;
		}

		/// <summary>
		/// Calculates the rlo.
		/// </summary>
		/// <param name="statusCalculator">The status calculator.</param>
		/// <param name="operation">The operation.</param>
		/// <param name="srcType">Type of the source.</param>
		/// <param name="srcValue">The source value.</param>
		/// <param name="destType">Type of the destination.</param>
		/// <param name="destValue">The destination value.</param>
		/// <returns>The newly calculated value</returns>
		/// <exception cref="ArgumentException">The PlusOperator '{0}' is not supported for ConvertBaseGate - operation</exception>
		public static IDebugOperand CalculateRlo(IPartStatusCalculator statusCalculator,
			CodeGenPlus.DOLExternal.MC7plus.PlusOperator operation,
			TypeClass srcType,
			IDebugOperand srcValue,
			TypeClass destType,
			IDebugOperand destValue)
		{
			switch (operation)
			{
				// The real-number conversions share one calculator that receives both the
				// destination value and the source value.
				case CodeGenPlus.DOLExternal.MC7plus.PlusOperator.D_TO_R:
				case CodeGenPlus.DOLExternal.MC7plus.PlusOperator.F_TO_D:
				case CodeGenPlus.DOLExternal.MC7plus.PlusOperator.I_TO_R:
				case CodeGenPlus.DOLExternal.MC7plus.PlusOperator.F_TO_R:
					{
						return statusCalculator.CalculateRealConvert(operation, destType, destValue, srcType, srcValue);
					}
				case CodeGenPlus.DOLExternal.MC7plus.PlusOperator.CONVERT:
					{
						// CONVERT does not use the destination value, only the destination type
						// and the source.
						return statusCalculator.CalculateConvert(destType, srcType, srcValue);
					}
				case CodeGenPlus.DOLExternal.MC7plus.PlusOperator.T_CONV:
					{
						return statusCalculator.CalculateT_Conv(destType, destValue, srcType, srcValue);
					}
				default:
					{
						// Callers should check CanCalculateRlo first, since every operator outside
						// its list ends here.
						throw new ArgumentException(string.Format("The PlusOperator '{0}' is not supported for ConvertBaseGate", operation));
					}
			}
		}

		/// <summary>
		/// News the part attributes.
		/// </summary>
		/// <param name="net">The net.</param>
		/// <param name="partUID">The part uid.</param>
		/// <returns>The new part attributes</returns>
		public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
		{
			// The part UID is not used; attributes depend only on the net.
			return GetNewGenericTemplatedPartAttributes(net);
		}
		//**************************************

		#endregion //public methods
	}
}
