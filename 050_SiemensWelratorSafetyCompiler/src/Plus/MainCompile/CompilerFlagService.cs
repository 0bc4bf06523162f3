/*
 * Public face of the compiler flag handling: each call picks the plus or classic implementation
 * for the CPU involved through the factory and forwards to it. NotifyBeforeSafetyCompile clears
 * the registrations, RegisterSetUsedInFProgram collects blocks, and
 * ExecuteRegisteredSetUsedInFProgram writes their flags.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using ICompilerFlagFactory = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals.ICompilerFlagFactory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
    internal class CompilerFlagService : AbstractDlc, ICompilerFlagService, IFCompileNotifications
    {
        protected override void OnPostAttach()
        {
            // Registers the factory once attached; the Factory property resolves it on each access
            // instead of caching it.
            Register<ICompilerFlagFactory, CompilerFlagFactory>();
        }
        ICompilerFlagFactory Factory => Resolve<ICompilerFlagFactory>();
        private CompilerFlagService()
        {
        }

        public void ResetUsedInFProgram(IFCpu fCpu)
        {
            Factory.GetCompilerFlagService(fCpu).ResetUsedInFProgram(fCpu);
        }

        public void SetNotCertificationRelevantInFProgram(IFProgram failsafeProgram)
        {
            if (failsafeProgram == null)
            {
                throw new ArgumentNullException(nameof(failsafeProgram));
            }
            Factory.GetCompilerFlagService(failsafeProgram.FCpu).SetNotCertificationRelevantInFProgram(failsafeProgram);
        }

        public bool RegisterSetUsedInFProgram(IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            // Routed by the block's own CPU, so the block lands in the set of the plus or classic
            // service that matches that CPU.
            return Factory.GetCompilerFlagService(block.Cpu).RegisterSetUsedInFProgram(block);
        }

        public bool IsRegistered(IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            return Factory.GetCompilerFlagService(block.Cpu).IsRegistered(block);
        }

        public void ExecuteRegisteredSetUsedInFProgram(IFCpu fCpu)
        {
            Factory.GetCompilerFlagService(fCpu).ExecuteRegisteredSetUsedInFProgram(fCpu);
        }

        /// <summary>
        /// Clears the registered set for the CPU's kind. For plus CPUs this also drops
        /// registrations made for other plus CPUs through the same factory.
        /// </summary>
        public void NotifyBeforeSafetyCompile(IFCpu fCpu)
        {
            Factory.GetCompilerFlagService(fCpu).Reset();
        }

        public void NotifyAfterSafetyCompile(IFCpu fCpu)
        {
            
        }
    }
}
