/*
 * Declares CalculationData, a public class with no members beyond its default constructor.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FccSignature
{
    public class CalculationData
    {
    }
}
