/*
 * Provides identity data for an operand of a kind not otherwise known, and both its type name and
 * its identity come from the wrapped variable name.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
	class UnknownIdentDataAccess : BaseIdentDataAccess
	{
		public UnknownIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
			: base(functionalSignatureBlFactory, identWrapper, isPlain)
		{
		}
		public override string FETypeName
		{
			get
			{
				// no member, return value itself
				return IdentNameFormatter.GetCleanName(IdentWrapper.VariableName);
			}
		}


		/// <summary>
		/// The CRC covers the raw variable name, while FETypeName uses the cleaned form of that
		/// name.
		/// </summary>
		public override IFSignatureValue GetIdentityValue()
		{
			var crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
			crc.CalcFuncSigCRC_NextValue(IdentWrapper.VariableName);
			return crc.CurrentValue;
		}
	}
}
