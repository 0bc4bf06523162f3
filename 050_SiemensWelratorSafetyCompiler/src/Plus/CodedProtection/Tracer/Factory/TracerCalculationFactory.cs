/*
 * Hands out a new TracerCalculation or a new, empty TracerDescription on every call, and registers
 * no services of its own with the service container passed to the AbstractFactory base.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.Factory
{
    internal class TracerCalculationFactory : AbstractFactory, ITracerCalculationFactory
    {
        public TracerCalculationFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }
        
        protected override void RegisterServices()
        {
            // empty because no services needs to be registered.
        }

        public ITracerCalculation CreateTracerCalculation()
        {
            return new TracerCalculation();
        }

        public ITracerDescription CreateTracerDescription()
        {
            return new TracerDescription();
        }
    }
}
