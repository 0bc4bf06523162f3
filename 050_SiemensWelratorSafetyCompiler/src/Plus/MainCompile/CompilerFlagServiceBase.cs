using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
    internal interface ICompilerFlagServiceInternal : ICompilerFlagService
    {
        /// <summary>
        /// Executes the registered blocks for FProgram compilation. 
        /// </summary>
        /// <param name="fCpu">The failsafe CPU.</param>
        void ExecuteRegisteredSetUsedInFProgram(IFCpu fCpu);

        /// <summary>
        /// Sets the block as not certification relevant in <paramref name="failsafeProgram"/>.  
        /// </summary>
        /// <param name="failsafeProgram">The failsafe program to be compiled.</param>
        void SetNotCertificationRelevantInFProgram(IFProgram failsafeProgram);

        /// <summary>
        /// Resets the used in failsafe program flag of the blocks.  
        /// </summary>
        /// <param name="fCpu">The failsafe CPU.</param>
        void ResetUsedInFProgram(IFCpu fCpu);

        /// <summary>
        /// Resets this instance.  
        /// </summary>
        void Reset();

        /// <summary>
        /// Registers the block to execute the certification flag set in the next run.
        /// </summary>
        /// <param name="block">The block to be registered.</param>
        /// <returns><c>true</c> if block us registered first, <c>false</c> otherwise.</returns>
        bool RegisterSetUsedInFProgram(IOfflineBlockBase block);

        /// <summary>
        /// Determines whether the specified block is registered [to execute the certification flag set in the next run].
        /// </summary>
        /// <param name="block">The block to be checked.</param>
        /// <returns><c>true</c> if registered, otherwise <c>false</c>.</returns>
        bool IsRegistered(IOfflineBlockBase block);
    }

    /// <summary>
    /// Abstract base of a service for plus/classic safety blocks reference management.
    /// </summary>
    internal abstract class CompilerFlagServiceBase : ICompilerFlagServiceInternal
    {
        /// <summary>
        /// Registrations persist across calls until Reset, which runs before each safety compile.
        /// </summary>
        protected CompilerFlagServiceBase()
        {
            RegisteredBlocksToSetUsedInFProgram = new HashSet<IOfflineBlockBase>();
        }
        protected HashSet<IOfflineBlockBase> RegisteredBlocksToSetUsedInFProgram { get; }

        protected abstract void OnExecuteRegisteredSetUsedInFProgram(IFCpu fCpu);
        protected abstract void OnSetNotCertificationRelevantInFProgram(IFProgram failsafeProgram);
        protected abstract void OnResetUsedInFProgram(IFCpu fCpu);
        protected abstract bool OnRegisterSetUsedInFProgram(IOfflineBlockBase fBlock);

        public void ResetUsedInFProgram(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            OnResetUsedInFProgram(fCpu);
        }

        /// <summary>
        /// Returns true only on the first registration of a block; later calls for the same block
        /// return false.
        /// </summary>
        public bool RegisterSetUsedInFProgram(IOfflineBlockBase fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }
            return OnRegisterSetUsedInFProgram(fBlock);
        }

        public bool IsRegistered(IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            // Uses the block's own equality, so registration identity follows how
            // IOfflineBlockBase defines Equals.
            return RegisteredBlocksToSetUsedInFProgram.Contains(block);
        }

        /// <summary>
        /// The derived class decides how registrations become UsedInFProgram flags; the set is not
        /// cleared here.
        /// </summary>
        public void ExecuteRegisteredSetUsedInFProgram(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            OnExecuteRegisteredSetUsedInFProgram(fCpu);
        }

        public void Reset()
        {
            RegisteredBlocksToSetUsedInFProgram.Clear();
        }

        public void SetNotCertificationRelevantInFProgram(IFProgram failsafeProgram)
        {
            if (failsafeProgram == null)
            {
                throw new ArgumentNullException(nameof(failsafeProgram));
            }
            OnSetNotCertificationRelevantInFProgram(failsafeProgram);
        }
        
        protected void SetUsedInFProgram(IOfflineBlockBase fBlock, bool usedInFProgram)
        {
            fBlock.UsedInFProgram = usedInFProgram;
        }
    }
}
