/*
 * Identifies an ident by its variable name alone. The identity is an OrderInvariant CRC fed only
 * that name, and the value returned by the feed is the result.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Interface.Common.Idents;

using IFunctionalSignatureBlFactory = Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IFunctionalSignatureBlFactory;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class UnknownIdentDataAccess : BaseIdentDataAccess
    {
        public UnknownIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
          : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public override string FETypeName
        {
            get
            {
                // The displayed name is cleaned by IdentNameFormatter, while the identity CRC uses
                // the raw variable name.
                return IdentNameFormatter.GetCleanName(IdentWrapper.VariableName);
            }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc fsig = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            return fsig.CalcFuncSigCRC_NextValue(IdentWrapper.VariableName);
        }
    }
}
