/*
 * Models a '@System' code block whose identity and system identity are looked up from the library
 * identifier accessor using the block's ident data access. Its access key in its container is its
 * name. Both dependencies are checked in the constructor, stored read-only, and queried again on
 * every read of the identity properties, so each read goes through the accessor instead of using a
 * stored value.
 */
using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using IVisualizer = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization.IVisualizer;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents the functional part of a '@System' code block.
	/// </summary>
	/// <seealso cref="BaseFunctionalElement" />
	internal class SystemCodeBlockFunctionalElement : BaseFunctionalElement
	{
		private readonly IIdentDataAccess m_IdentDataAccess;

		private readonly ILibIdentifierAccessor m_LibIdentifierAccessor;

		protected override IFSignatureValue IdentityValue
		{
			get { return m_LibIdentifierAccessor.GetLibCallFunctionalIdentifier(m_IdentDataAccess); }
		}

		protected override IFSignatureValue SystemIdentityValue
		{
			get { return m_LibIdentifierAccessor.GetLibCallSystemVersionIdentifier(m_IdentDataAccess); }
		}

		public override object AccessKey
		{
            // The access key is the name, so two system code blocks with the same name have the
            // same key.
            get { return Name; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemCodeBlockFunctionalElement"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="identDataAccess">The identifier description.</param>
		/// <param name="libIdentifierAccessor">The lib identifier accessor.</param>
		public SystemCodeBlockFunctionalElement(IContainerFunctionalElement parent, IIdentDataAccess identDataAccess, ILibIdentifierAccessor libIdentifierAccessor,
			IFSignatureFactory fSignatureFactory)
			: base(parent, fSignatureFactory)
		{
			// Both values are used on every identity read, so a null fails here at construction
			// instead of during signature calculation.
			if(identDataAccess == null)
			{
				throw new ArgumentNullException("identDataAccess");
			}
			if(libIdentifierAccessor == null)
			{
				throw new ArgumentNullException("libIdentifierAccessor");
			}
			m_IdentDataAccess = identDataAccess;
			m_LibIdentifierAccessor = libIdentifierAccessor;
		}

		public override void Visualize(IVisualizer visualizer, int level)
		{
			// Passes this with its concrete static type so overload resolution chooses the
			// visualizer overload for system code blocks, if one exists.
			visualizer.Visualize(this, level);
		}
	}
}
