/*
 * Declares one FCC algorithm computing a 32-bit value from calculation data.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FccSignature
{
    public interface IFccAlgorithm
    {
        uint Calculate(CalculationData calculationData);
    }
}
