/*
 * Builds the identity of a label operand from its variable name alone. An OrderInvariant CRC is
 * fed the name once, and the value returned by that feed is the result. Unlike constants and data
 * block accesses, no fail-safe property identification enters the CRC. The name shown for the
 * label is the variable name, unchanged.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Interface.Common.Idents;

using IFunctionalSignatureBlFactory = Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IFunctionalSignatureBlFactory;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class LabelIdentDataAccess : BaseIdentDataAccess
    {
        public LabelIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc fsig = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            return fsig.CalcFuncSigCRC_NextValue(IdentWrapper.VariableName);
        }

        public override string FETypeName
        {
            get { return IdentWrapper.VariableName; }
        }
    }
}
