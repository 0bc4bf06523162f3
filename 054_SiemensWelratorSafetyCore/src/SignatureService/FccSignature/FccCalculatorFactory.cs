// Stands in plainly for the F-collective checksum (FCC) calculators: the checksum's formula is not in the tree, so
// each calculator this factory makes throws NotSupportedException when it is asked for a value.
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Core.SignatureService.FccSignature
{
    /// <summary>
    /// Makes the F-collective checksum calculator of a device for an algorithm.
    /// </summary>
    internal class FccCalculatorFactory : AbstractFactory, IFccCalculatorFactory
    {
        public FccCalculatorFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        { }

        protected override void RegisterServices()
        { }

        public ISignatureCalculator CreateCalculator(IProgrammableDevice device, Algorithm algorithm)
        {
            return new FccCalculator(algorithm);
        }

        private class FccCalculator : IFccCalculator
        {
            private readonly Algorithm m_Algorithm;

            public FccCalculator(Algorithm algorithm)
            {
                m_Algorithm = algorithm;
            }

            public uint Calculate(IFObject fObject, bool useCachingIfPossible = true)
            {
                throw NotAvailable();
            }

            public uint Calculate(IFObject fObject, IFailsafeConnection connection, bool useCachingIfPossible = true)
            {
                throw NotAvailable();
            }

            public uint Calculate(IFObject fObject, uint signaturePart)
            {
                throw NotAvailable();
            }

            private NotSupportedException NotAvailable()
            {
                return new NotSupportedException($"The F-collective checksum ({m_Algorithm}) is not available: its formula is not in the tree.");
            }
        }
    }
}
