using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
    /// <summary>
    /// Calculates the identifier and signature value for an operand identificator
    /// of a q-convert command in the program.
    /// </summary>
    internal class QConvertOperandIdentificatorCalculator : InstanceNameOperandIdentificatorCalculatorBase
    {
        /// <summary>
        /// The system signature factor for q-convertion.
        /// </summary>
        /// <remarks>Hardcoded, due to the aspect of signature compatiblity.</remarks>
        private const uint SignatureFactorForQConvert = 13399;

        public QConvertOperandIdentificatorCalculator(IIdentificatorCalculationSetup identificatorCalculationSetup) : base(identificatorCalculationSetup)
        {
        }

        /// <summary>
        /// The factor is added before the instance number, so the signature order is fixed as
        /// factor then number; swapping the two calls changes every signature.
        /// </summary>
        protected override void OnCalculate()
        {
            AddSignatureValue(SignatureFactorForQConvert);
            AddSignatureValue(GetNumberFromInstanceName());
        }

        protected override string GetIdentifierName()
        {
            // The identifier name carries only the instance number, so two q-converts with the
            // same number get the same name.
            return "Q_CONVERT_" + GetNumberFromInstanceName().ToString();
        }

        /// <summary>
        /// Returns the two values in the same order as OnCalculate adds them, using invariant
        /// culture so the debug text does not depend on the locale.
        /// </summary>
        protected override string[] GetDebugSignatureValueInformations()
        {
            return new[]
                   {
                       SignatureFactorForQConvert.ToString(CultureInfo.InvariantCulture),
                       GetNumberFromInstanceName().ToString(CultureInfo.InvariantCulture)
                   };
        }
    }
}
