/*
 * Builds the functional-signature identity of a constant operand. An OrderInvariant CRC is fed the
 * fail-safe property identification and then the constant's string value, and the value returned
 * by the second feed is the result. The name shown for the operand is its variable name,
 * unchanged.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Interface.Common.Idents;

using IFunctionalSignatureBlFactory = Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IFunctionalSignatureBlFactory;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class ConstantIdentDataAccess : BaseIdentDataAccess
    {
        public ConstantIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc fsig = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            fsig.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            // The cast assumes the wrapper is an IConstantWrapper; any other wrapper throws
            // InvalidCastException here.
            return fsig.CalcFuncSigCRC_NextValue(((IConstantWrapper)IdentWrapper).StringValue);
        }

        public override string FETypeName
        {
            get { return IdentWrapper.VariableName; }
        }
    }
}
