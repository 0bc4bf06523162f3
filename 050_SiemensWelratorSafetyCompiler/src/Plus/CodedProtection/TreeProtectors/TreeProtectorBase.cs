namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;

    using Siemens.Welrator.Safety.Interface.FOM;

    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    using IFailsafeLibraryService = Siemens.Welrator.Safety.Interface.FailsafeLibrary.IFailsafeLibraryService;
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

    /// <summary>
    /// Base for tree protectors that need the instruction factory and failsafe library service;
    /// both are required and checked as not null.
    /// </summary>
    internal abstract class TreeProtectorBase : ITreeProtector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeProtectorBase"/> class.
        /// </summary>
        /// <param name="instructionFactory">The instruction factory.</param>
        /// <param name="libraryService">The library service.</param>
        protected TreeProtectorBase(IProtectionInstructionFactory instructionFactory, IFailsafeLibraryService libraryService)
        {
            if (instructionFactory == null)
            {
                throw new ArgumentNullException(nameof(instructionFactory));
            }

            if (libraryService == null)
            {
                throw new ArgumentNullException(nameof(libraryService));
            }
            
            InstructionFactory = instructionFactory;
            FailsafeLibraryService = libraryService;
        }

        /// <summary>
        /// Gets the instruction factory.
        /// </summary>
        protected IProtectionInstructionFactory InstructionFactory { get; }

        /// <summary>
        /// Gets the failsafe library service.
        /// </summary>
        protected IFailsafeLibraryService FailsafeLibraryService { get; }

        /// <summary>
        /// Protects the tree.
        /// </summary>
        /// <param name="instructionBlock">The instruction block.</param>
        public abstract void Protect(IInstructionBlock instructionBlock);


        /// <summary>
        /// Gets the filter mode for tree protectors.
        /// </summary>
        public virtual TreeFilterMode FilterMode
        {
            // By default only blocks that need generation are protected; subclasses can override
            // this to see every block.
            get
            {
                return TreeFilterMode.OnlyGenerationNeededBlocks;
            }
        }

    }
}
