/*
 * Holds software, hardware and communication signature values of one numeric type T. Only the two
 * functional values can be changed, by derived classes. The two overall values are not stored:
 * each read combines the current parts with the Add extension from the Calculation namespace.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
	internal class FunctionalSignaturesData<T> : IFunctionalSignaturesData<T> where T : struct, IConvertible
	{
		public T SoftwareFunctionalSignature { get; protected set; }

		public T SoftwareSystemSignature { get; }

		public T HardwareFunctionalSignature { get; protected set; }

		public T HardwareSystemSignature { get; }

		public T OverallFunctionalSignature
		{
			get
			{
			    // CommunicationAdressSignature is part of the overall functional value, but
			    // CommunicationPropertiesSignature is not. The communication values are left out
			    // of the overall system value.
			    return SoftwareFunctionalSignature.Add(HardwareFunctionalSignature).Add(CommunicationAdressSignature);
			}
		}

		public T OverallSystemSignature
		{
			get
			{
				return SoftwareSystemSignature.Add(HardwareSystemSignature);
			}
		}

		public T CommunicationPropertiesSignature { get; }

		public T CommunicationAdressSignature { get; }

		public FunctionalSignaturesData(T softwareFunctionalSignature, T softwareSystemSignature, T hardwareFunctionalSignature, T hardwareSystemSignature, T communicationPropertiesSignature, T communicationAdressSignature)
		{
			SoftwareFunctionalSignature = softwareFunctionalSignature;
			SoftwareSystemSignature = softwareSystemSignature;
			HardwareFunctionalSignature = hardwareFunctionalSignature;
			HardwareSystemSignature = hardwareSystemSignature;
			CommunicationPropertiesSignature = communicationPropertiesSignature;
			CommunicationAdressSignature = communicationAdressSignature;
		}
	}
}
