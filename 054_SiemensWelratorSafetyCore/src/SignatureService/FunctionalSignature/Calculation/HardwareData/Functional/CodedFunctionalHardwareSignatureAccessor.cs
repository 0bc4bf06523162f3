/*
 * Supplies the CPU's functional hardware signature by delegating the whole calculation to an
 * injected module calculator, and exposes that same calculator for debug output. The constructor
 * rejects any null argument, so the CPU, coded tree and calculator are always set by the time
 * GetFunctionalHardwareSignature or GetDebugInfo runs.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
    using global::System;
    using Interface.FOM;
    using global::System.Collections.Generic;
    using Entities.Components;
    using Interface.Trees.Coded;

    /// <summary>
    /// This class calculates the hardware signature for the CPU
    /// It summs all hardware signatures of the safety modules
    /// </summary>
    internal class CodedFunctionalHardwareSignatureAccessor : IFunctionalHardwareSignatureAccessor, IDebugDataProvider
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; the same instance produces both
        /// the signature and the debug text.
        /// </summary>
        public IModuleFunctionalHardwareSignatureCalculator ModuleFunctionalHardwareSignatureCalculator { get; }

        private readonly IFCpu m_Cpu;
        private readonly ICodedTree m_CodedTree;

        public CodedFunctionalHardwareSignatureAccessor(IFCpu cpu, ICodedTree codedTree, IModuleFunctionalHardwareSignatureCalculator moduleFunctionalHardwareSignatureCalculator)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }

            if (moduleFunctionalHardwareSignatureCalculator == null)
            {
                throw new ArgumentNullException(nameof(moduleFunctionalHardwareSignatureCalculator));
            }

            m_Cpu = cpu;
            m_CodedTree = codedTree;
            this.ModuleFunctionalHardwareSignatureCalculator = moduleFunctionalHardwareSignatureCalculator;
        }

        public uint GetFunctionalHardwareSignature()
        {
            IDictionary<IFBlock, uint> moduleSignatures;
            // Only the returned total is used; the per-module signatures written to the out
            // dictionary are thrown away. Each call goes through the calculator again, because
            // nothing is stored here.
            uint totalHardwareSignature = ModuleFunctionalHardwareSignatureCalculator.CalculateForAllModules(m_Cpu, m_CodedTree, out moduleSignatures);
            return totalHardwareSignature;
        }

        IDebugInfoData IDebugDataProvider.GetDebugInfo()
        {
            // The debug info carries only the calculator's ToString text, not the computed
            // signature value.
            return DebugInfoData.Create(this.ModuleFunctionalHardwareSignatureCalculator.ToString());
        }
    }
}
