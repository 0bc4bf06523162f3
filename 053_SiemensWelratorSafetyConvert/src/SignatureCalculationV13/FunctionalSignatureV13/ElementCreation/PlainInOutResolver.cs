using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	/// <summary>
	/// Operand resolver for in out section
	/// </summary>
	internal class PlainInOutResolver : PlainInputResolver
    {
		#region Properties

		/// <summary>
		/// Gets the block interface section.
		/// </summary>
		/// <value>
		/// The block interface section.
		/// </value>
		protected override BlockInterfaceSectionEnum BlockInterfaceSection
		{
			// In/out operands are resolved like inputs, including converter insertion, and differ
			// only in the interface section used for the diagnosis member check.
			get { return BlockInterfaceSectionEnum.InOut; }
		}
		#endregion
    }
}
