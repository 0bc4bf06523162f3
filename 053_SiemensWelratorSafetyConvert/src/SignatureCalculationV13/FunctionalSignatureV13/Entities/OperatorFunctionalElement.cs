/*
 * Models an F-operator invocation by its description data. The identity value is built by the
 * signature factory from the description's uint operator identifier. The same identifier and the
 * description's debug text are exposed through the operator data provider interface for signature
 * calculation.
 */
using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents the functional part of an F-operator invocation.
	/// </summary>
	/// <seealso cref="BaseFunctionalElement" />
	/// <seealso cref="IOperatorSignatureCalculationDataProvider" />
	internal class OperatorFunctionalElement : BaseFunctionalElement, IOperatorSignatureCalculationDataProvider
	{
		private readonly IOperatorDescriptionData m_OperatorDescriptionData;

		protected override IFSignatureValue IdentityValue
		{
			// Creates a new signature value on each read, from the same identifier that
			// GetOperatorIdentifier returns.
			get { return SignatureFactory.CreateFSignatureValue(m_OperatorDescriptionData.OperatorIdentifier); }
		}

		public OperatorFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, IOperatorDescriptionData operatorDescriptionData)
			: base(parent, fSignatureFactory)
		{
			m_OperatorDescriptionData = operatorDescriptionData;
		}

		uint IOperatorSignatureCalculationDataProvider.GetOperatorIdentifier()
		{
			return m_OperatorDescriptionData.OperatorIdentifier;
		}

		string IOperatorSignatureCalculationDataProvider.GetDebugInfo()
		{
			return m_OperatorDescriptionData.DebugInfo;
		}
	}
}
