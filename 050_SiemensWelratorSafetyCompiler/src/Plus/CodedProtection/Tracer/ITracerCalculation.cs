namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer
{
    /// <summary>
    /// Component that calculates the values in a tracer description.
    /// </summary>
    internal interface ITracerCalculation
    {
        /// <summary>
        /// Calculates a constant from a given coded tracer configuration.
        /// </summary>
        /// <param name="constantType">The type of constant to be calculated.</param>
        /// <param name="tracerDescription">The tracer description.</param>
        /// <returns>The calculated value.</returns>
        long CalculateConstant(ConstantType constantType, ITracerDescription tracerDescription);
    }
}
