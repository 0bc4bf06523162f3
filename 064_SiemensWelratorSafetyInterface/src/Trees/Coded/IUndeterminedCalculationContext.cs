/*
 * Calculation context whose determined context is supplied later through SetDetermined.
 */
namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IUndeterminedCalculationContext : ICalculationContext
    {
        void SetDetermined(ICalculationContext calculationContext);
        bool IsDetermined { get; }
    }
}
