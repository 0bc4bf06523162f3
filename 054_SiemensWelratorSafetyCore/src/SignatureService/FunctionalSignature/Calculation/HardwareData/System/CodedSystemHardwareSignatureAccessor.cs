/*
 * Computes the system hardware signature from the coded tree instead of reading a stored value. On
 * each call it asks the factory for a new safety hardware signature calculator bound to the coded
 * tree, then runs that calculator on the CPU. The constructor checks the CPU and the factory for
 * null but stores the coded tree as given.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.System
{
    using global::System;
    using Interface.FOM;
    using Interface.Trees.Coded;

    /// <summary>
    /// Retrieves the coded system hardware signature
    /// </summary>
    internal class CodedSystemHardwareSignatureAccessor : ISystemHardwareSignatureAccessor
    {
        private readonly IFCpu m_Cpu;
        private readonly IFailsafeSignatureServiceFactory m_FailsafeSignatureServiceFactory;
        private readonly ICodedTree m_CodedTree;

        public CodedSystemHardwareSignatureAccessor(IFCpu cpu, IFailsafeSignatureServiceFactory failsafeSignatureServiceFactory, ICodedTree codedTree)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            if (failsafeSignatureServiceFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeSignatureServiceFactory));
            }

            m_Cpu = cpu;
            this.m_FailsafeSignatureServiceFactory = failsafeSignatureServiceFactory;
            m_CodedTree = codedTree;
        }

        /// <inheritdoc />
        public uint GetSystemHardwareSignature()
        {
            // A fresh calculator is created on every call, so no result is cached here, and the
            // second argument to Calculate is always true.
            return this.m_FailsafeSignatureServiceFactory.CreateSafetyHardwareSignatureCalculator(m_CodedTree).Calculate(m_Cpu, true);
        }
    }
}
