/*
 * Computes a CPU's safety hardware signature by adding each module's signature to a fixed start
 * value, then adding the CPU's own contribution constant.
 */
using System.Linq;
using FCpu = Siemens.Welrator.Safety.Interface.FOM.IFCpu;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature
{
    using IFObject = Siemens.Welrator.Safety.Interface.FOM.IFObject;

    internal class ShsCalculator : ISignatureCalculator
    {
        /// <summary>
        /// Seed of the running sum.
        /// </summary>
        private const uint ShsStartValue = 0x0504DFCF;

        private FCpu m_FCpu;

        private readonly IShsModuleCollector m_ShsModuleCollector;

        private readonly IShsDebugOptions m_DebuggingOptions;

        public ShsCalculator(IShsModuleCollector shsModuleCollector, IShsDebugOptions debuggingOptions)
        {
            m_ShsModuleCollector = shsModuleCollector;
            m_DebuggingOptions = debuggingOptions;
        }

        public uint Calculate(IFObject fCpu, bool useCachingIfPossible = true)
        {
            m_FCpu = (FCpu) fCpu;

            if (m_FCpu == null)
            {
                throw new InvalidOperationException( "Wrong fCpu type");
            }

            var shsModules = m_ShsModuleCollector.Collect(m_FCpu).ToList();

            uint shs = ShsStartValue;

            foreach (var shsModule in shsModules)
            {
                // Each module's result is added in uint arithmetic and the running total is stored
                // on that module. Module order therefore changes the stored intermediate values
                // but not the final sum.
                shsModule.CalculatedIntermediateShs = shs = shs + shsModule.Calculate();
            }

            shs += m_FCpu.FHwcnShsContributionConstant;

            // Zero is reserved, so a total of zero is reported as 1 and the result is never 0.
            if (shs == 0)
            {
                shs = 1;
            }

            // The debug options may be absent, in which case no log is written.
            m_DebuggingOptions?.DumpLogFile(shsModules, shs, ShsStartValue, m_FCpu);

            return shs;
        }

        /// <summary>
        /// Ignores the connection and delegates to the overload above.
        /// </summary>
        public uint Calculate( IFObject fCpu, Interface.IFailsafeConnection connection, bool useCachingIfPossible = true)
        {
            return Calculate( fCpu, useCachingIfPossible );
        }
    }
}
