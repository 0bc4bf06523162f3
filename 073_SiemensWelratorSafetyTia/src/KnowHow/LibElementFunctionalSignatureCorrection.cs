/*
 * Holds one correction entry as three strings set only through the constructor; none is checked,
 * so any may be null or empty.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    using Siemens.Welrator.Safety.Interface.KnowHow;

    public class LibElementFunctionalSignatureCorrection : ILibElementFunctionalSignatureCorrection
    {
        public string SignatureType { get; private set; }
        public string Value { get; private set; }
        public string CalculationPath { get; private set; }

        public LibElementFunctionalSignatureCorrection(string calculationPath, string signatureType, string value)
        {
            CalculationPath = calculationPath;
            SignatureType = signatureType;
            Value = value;
        }
    }
}
