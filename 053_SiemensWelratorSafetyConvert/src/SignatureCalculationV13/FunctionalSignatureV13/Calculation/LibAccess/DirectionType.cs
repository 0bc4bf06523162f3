/*
 * Parameter directions for library access: Input, Input_P and Output, numbered 0 to 2.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    internal enum DirectionType
    {
        Input = 0,
        Input_P,
        Output,
    }
}
