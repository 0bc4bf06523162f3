namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.Factory
{
    /// <summary>
    /// Factory to construct tracer calculation components.
    /// </summary>
    internal interface ITracerCalculationFactory
    {
        /// <summary>
        /// Constructs new instance of <see cref="ITracerCalculation"/>.
        /// </summary>
        ITracerCalculation CreateTracerCalculation();

        /// <summary>
        /// Constructs new instance of <see cref="ITracerDescription"/>.
        /// </summary>
        ITracerDescription CreateTracerDescription();
    }
}
