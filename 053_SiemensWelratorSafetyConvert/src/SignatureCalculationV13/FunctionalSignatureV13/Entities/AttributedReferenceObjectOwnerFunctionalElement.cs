using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents a generic owner of a <see cref="Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.IReferenceObjectFunctionalElement"/>.
	/// </summary>
	/// <typeparam name="TSource"> The type of the instruction from which this element should be generated. </typeparam>
	internal abstract class AttributedReferenceObjectOwnerFunctionalElement<TSource> : AttributedBaseFunctionalElement<TSource>, IReferenceObjectOwner where TSource : class, ISourceElement
	{
		/// <summary>
		/// Constructor with all relevant dependencies.
		/// </summary>
		/// <param name="parent"> The parent of this element. </param>
		/// <param name="fSignatureFactory"> A factory for initializing F-signature information. </param>
		protected AttributedReferenceObjectOwnerFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
			: base(parent, fSignatureFactory)
		{
		}

		#region IReferenceObjectOwner

		/// <summary>
		/// <c>true</c> if the referenced object is global
		/// </summary>
		public virtual bool IsGlobal
		{
			// Global means the source has an ident whose data access is either global or simple. A
			// missing source or a missing ident yields false rather than throwing.
			get
			{
				return SourceData != null
					   && SourceData.HasIdent
					   && (SourceData.IdentDataAccess.IsGlobalAccess || SourceData.IdentDataAccess.IsSimpleAccess);
			}
		}

		/// <summary>
		/// <c>TypeIdentifier</c> of referenced object
		/// </summary>
		public virtual uint ReferencedDataType
		{
			// Unlike IsGlobal, this reads SourceData without a null check, so it must only be read
			// after the element was initialized from its source.
			get { return SourceData.CommonSrcType; }
		}

		/// <summary>
		/// The referencedObject
		/// </summary>
		public virtual IFunctionalElement ReferencedObject { get; set; }

		/// <summary>
		/// <c>true</c> if the functional element has impact
		/// and thus is <c>F-relevant</c>
		///</summary>
		public virtual bool IsFunctionalRelevant
		{
			// Every reference object owner counts as F-relevant unless a subclass overrides this.
			get { return true; }
		}

		/// <summary>
		/// Returns the type of reference object to be added
		/// </summary>
		/// <returns>The type <see cref="FunctionalElementType.ReferenceObject"></see> of the created reference object</returns>
		public virtual FunctionalElementType GetReferenceObjectType()
		{
			// The factory reads this type to choose the signature mask for the reference object it
			// creates, so a subclass that overrides it changes that mask too.
			return FunctionalElementType.ReferenceObject;
		}

		#endregion

		#region IFunctionalElement

		/// <summary>
		/// Accepts an <see cref="IVisualizer"/> to visualize the information of
		/// this instance and maybe hold by its childs.
		/// </summary>
		/// <param name="visualizer"> The visualizer that wants to visualize this instance. </param>
		/// <param name="level"> The current level of this instance. </param>
		public override void Visualize(IVisualizer visualizer, int level)
		{
			// Dispatches on the static type of this, so the visualizer overload for reference
			// object owners is the one called.
			visualizer.Visualize(this, level);
		}

		#endregion		
	}
}
