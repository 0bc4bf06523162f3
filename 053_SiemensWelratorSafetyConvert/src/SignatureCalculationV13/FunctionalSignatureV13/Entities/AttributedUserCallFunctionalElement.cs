using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents a functional element of the type UserCall. 
	/// </summary>
	/// <typeparam name="TSource"> The type of the instruction from which this element should be generated. </typeparam>
	internal class AttributedUserCallFunctionalElement<TSource> : AttributedCallFunctionalElement<TSource> where TSource: class, ISourceElement
	{
		/// <summary>
		/// Constructor with all relevant dependencies.
		/// </summary>
		/// <param name="parent"> The parent of this element. </param>
		/// <param name="libIdentifierAccessor"> A tool for accessing Lib identifiers. </param>
		/// <param name="fSignatureFactory"> A factory for initializing F-signature information. </param>
		public AttributedUserCallFunctionalElement(ICodeBlockFunctionalElement parent, ILibIdentifierAccessor libIdentifierAccessor, IFSignatureFactory fSignatureFactory)
			: base(parent, libIdentifierAccessor, fSignatureFactory)
		{

		}
		/// <summary>
		/// Accepts an <see cref="IVisualizer"/> to visualize the information of
		/// this instance and maybe hold by its childs.
		/// </summary>
		/// <param name="visualizer"> The visualizer that wants to visualize this instance. </param>
		/// <param name="level"> The current level of this instance. </param>
		public override void Visualize(IVisualizer visualizer, int level)
		{
			if (visualizer == null)
				throw new ArgumentNullException("visualizer");

			// Passing this picks the visualizer overload for user calls, not the one for general
			// call elements.
			visualizer.Visualize(this, level);
		}
	}
}
