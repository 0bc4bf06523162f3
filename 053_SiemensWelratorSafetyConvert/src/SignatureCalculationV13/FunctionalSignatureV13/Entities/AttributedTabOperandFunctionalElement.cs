using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents a functional element of the type TabOperand. 
	/// </summary>
	/// <typeparam name="TSource"> The type of the instruction from which this element should be generated. </typeparam>
	internal class AttributedTabOperandFunctionalElement<TSource> : 
		AttributedMacroFunctionalElement<TSource>,
		ISubstitute 
		where TSource: class, ISourceElement 
	{
		/// <summary>
		/// Constructor with all relevant dependencies.
		/// </summary>
		/// <param name="parentElement"> The parent of this element. </param>
		/// <param name="libIdentifierAccessor"> A tool for accessing Lib identifiers. </param>
		/// <param name="fSignatureFactory"> A factory for initializing F-signature information. </param>
		public AttributedTabOperandFunctionalElement(ICodeBlockFunctionalElement parentElement, 
		                                                  ILibIdentifierAccessor libIdentifierAccessor, 
		                                                  IFSignatureFactory fSignatureFactory) 
			: base (parentElement, libIdentifierAccessor, fSignatureFactory) 
		{ }

		#region ISubstitute
		/// <summary>
		/// <see cref="ISubstitute.SubstitutedElement"/>
		/// </summary>
		public IFunctionalElement SubstitutedElement { get; set; }
		#endregion

		/// <summary>
		/// A TabOperand has never Impact. For this reason false is returned.
		/// </summary>
		public override bool HasImpact { get { return false; } }

		/// <summary>
		/// Returns the defined signature as name for the functional element.
		/// </summary>
		/// <param name="sourceData"> The data that comes from its specific source. </param>
		/// <returns> A string with the name for the functional element. </returns>
		protected override string GetTypeSpecificationName(TSource sourceData)
		{
			// A tab operand is named by its unique F-element name instead of a type specification,
			// so equal operands map to the same name.
			return GetFElementUniqueName(sourceData);
		}

		/// <summary>
		/// Accepts an <see cref="IVisualizer"/> to visualize the information of
		/// this instance and maybe hold by its childs.
		/// </summary>
		/// <param name="visualizer"> The visualizer that wants to visualize this instance. </param>
		/// <param name="level"> The current level of this instance. </param>
		public override void Visualize(IVisualizer visualizer, int level)
		{
			// The visualizer is checked here because the call below would otherwise fail with a
			// null reference instead of a named argument error.
			if (visualizer == null)
				throw new ArgumentNullException("visualizer");

			visualizer.Visualize(this, level);
		}
	}
}
