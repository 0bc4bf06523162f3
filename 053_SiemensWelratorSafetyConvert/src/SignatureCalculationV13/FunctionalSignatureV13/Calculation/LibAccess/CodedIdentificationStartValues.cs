namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    /// <summary>
    /// The start values of the coded identification are the same in V13: the core's calculation, offered under the V13
    /// interface (which names the same three members).
    /// </summary>
    internal class CodedIdentificationStartValues : global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess.CodedIdentificationStartValues, ICodedIdentificationStartValues
    {
    }
}
