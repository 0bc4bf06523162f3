/*
 * Adds to the base signature sums a per-block signature dictionary and a flag for whether
 * calculation succeeded. Both are set from outside and not derived here.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
	internal class FunctionalSignaturesBlockData<T> : FunctionalSignaturesData<T>, IFunctionalSignaturesBlockData<T> 
		where T : struct, IConvertible
	{
		public IDictionary<IFBlock, T> BlockSignatures
		{
			get;
		}

		public bool CalculatingSignaturesSuccessful { get; set; }

		/// <summary>
		/// Only the two software and hardware functional sums go back to default(T). The system,
		/// communication and per-block values are kept. Because the overall values are computed on
		/// each read, OverallFunctionalSignature then reflects only CommunicationAdressSignature.
		/// </summary>
		public void ResetFunctionalSignatures()
		{
			HardwareFunctionalSignature = default(T);
			SoftwareFunctionalSignature = default(T);
		}

		public FunctionalSignaturesBlockData(T softwareFunctionalSignature, 
			T softwareSystemSignature, 
			T hardwareFunctionalSignature, 
			T hardwareSystemSignature, 
			T communicationPropertiesSignature, 
			T communicationAdressSignature, 
			IDictionary<IFBlock, T> blockSignatures) : 
			base(softwareFunctionalSignature, 
				softwareSystemSignature, 
				hardwareFunctionalSignature, 
				hardwareSystemSignature, 
				communicationPropertiesSignature, 
				communicationAdressSignature)
		{
			// Stored as given, with no null check.
			BlockSignatures = blockSignatures;
		}
	}
}
