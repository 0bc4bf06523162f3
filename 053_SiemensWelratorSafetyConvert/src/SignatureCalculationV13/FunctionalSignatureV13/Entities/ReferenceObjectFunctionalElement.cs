/*
 * Groups the local data elements that share one reference object. Identity, system identity and
 * data type are all taken from the first element added, so AddLocalDataElement must be called at
 * least once before any of them is read. Otherwise the list indexer throws
 * ArgumentOutOfRangeException.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents the functional part of a unique local data element.
	/// This is an intrinsic element.
	/// </summary>
	/// <seealso cref="IntrinsicFunctionalElement" />
	internal class ReferenceObjectFunctionalElement : IntrinsicFunctionalElement
	{
		protected override IFSignatureValue IdentityValue
		{
			// The first element must also implement IFEFSignatureCalculationDataProvider;
			// otherwise this cast throws InvalidCastException, and the same holds for
			// SystemIdentityValue.
			get { return ((IFEFSignatureCalculationDataProvider)LocalDataElements[0]).GetIdentityValue(); }
		}

		protected override IFSignatureValue SystemIdentityValue
		{
			get { return ((IFEFSignatureCalculationDataProvider)LocalDataElements[0]).GetSystemIdentityValue(); }
		}

		public IList<IReferenceObjectOwner> LocalDataElements { get; }

		protected override uint DataType
		{
			get { return LocalDataElements[0].ReferencedDataType; }
		}

		public ReferenceObjectFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory)
			: base(parent, fSignatureFactory)
		{
			LocalDataElements = new List<IReferenceObjectOwner>();
		}

		public void AddLocalDataElement(IReferenceObjectOwner functionalElement)
		{
			// Elements are kept in insertion order, so only the first one added decides the
			// identity values and the data type.
			LocalDataElements.Add(functionalElement);
		}

		public override void Visualize(IVisualizer visualizer, int level)
		{
			// Calls the visualizer overload without a level, so the level argument is not passed
			// on.
			visualizer.Visualize(this);
		}
	}
}
