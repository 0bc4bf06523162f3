/*
 * Picks the algorithm exchange resolver that fits the CPU supplied at construction. Create checks
 * Subtype.IsSystem1200 first, then Subtype.IsSystemPC, and falls back to AlgorithmExchangeResolver
 * for every other CPU. Each call returns a new instance.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Exchange;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Interfaces.Exchange;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Factory
{
    internal class AlgorithmExchangeResolverFactory : IAlgorithmExchangeResolverFactory
    {
        private readonly IConfigObject _cpu;

        internal AlgorithmExchangeResolverFactory(IConfigBase cpu)
        {
            // The cast runs before the null test. A null argument passes the cast and throws
            // ArgumentNullException, while a non-null object that is not an IConfigObject throws
            // InvalidCastException.
            _cpu = (IConfigObject)cpu ?? throw new ArgumentNullException("cpu");
        }

        IAlgorithmExchangeResolver IAlgorithmExchangeResolverFactory.Create()
        {
            // If a CPU satisfied both checks, the 1200 resolver would win because it is tested
            // first.
            if (Subtype.IsSystem1200(_cpu))
                return new S71200AlgorithmResolver();
            else if (Subtype.IsSystemPC(_cpu))
                return new PcStationAlgorithmExchangeResolver();
            else
                return new AlgorithmExchangeResolver();
        }
    }
}
