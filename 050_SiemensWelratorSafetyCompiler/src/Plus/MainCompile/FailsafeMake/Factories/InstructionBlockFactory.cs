/*
 * Builds instruction block entities for the coded tree. Each call to CreateInstructionBlock gets a
 * new call context, a new jump label macro detector and a coded interface guideline made from the
 * block, the coded tree and the library know-how. The global call-and-access tree factory given to
 * the constructor is passed on unchanged to every block.
 */
using System;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal class InstructionBlockFactory : IInstructionBlockFactory
    {
        #region Members

        private readonly Interface.KnowHow.ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly CodedProtection.TreeProtectors.GlobalData.ICallAndAccessTreeFactory m_GlobalTreeFactory;
        private readonly Common.ICompileCommonFactory m_CompileCommonFactory;

        #endregion

        #region Constructor

        /// <summary>
        /// All three dependencies are checked for null in parameter order before any field is set,
        /// so a failed construction throws ArgumentNullException and leaves no instance behind.
        /// </summary>
        public InstructionBlockFactory(Common.ICompileCommonFactory compileCommonFactory, Interface.KnowHow.ILibraryKnowHowPlus libraryKnowHowPlus, CodedProtection.TreeProtectors.GlobalData.ICallAndAccessTreeFactory globalTreeFactory)
        {
            if (compileCommonFactory == null)
            {
                throw new ArgumentNullException(nameof(compileCommonFactory));
            }

            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException(nameof(libraryKnowHowPlus));
            }

            if (globalTreeFactory == null)
            {
                throw new ArgumentNullException(nameof(globalTreeFactory));
            }

            m_CompileCommonFactory = compileCommonFactory;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_GlobalTreeFactory = globalTreeFactory;
        }

        #endregion

        #region Implementation of IInstructionBlockFactory

        /// <summary>
        /// Only the guideline depends on the arguments beyond those passed through. The call
        /// context and jump label detector are fresh per block, so blocks share no state through
        /// them. The global tree factory is the one object all blocks share.
        /// </summary>
        public IInstructionBlock CreateInstructionBlock(ICodedTree codedTree, Interface.FOM.IOfflineBlockBase block, IInstructionCollection parent, InstructionType instructionType)
        {
            return new Entities.InstructionBlock(codedTree, CreateCallContext(), block, parent, instructionType,
                m_CompileCommonFactory.CreateCodedInterfaceGuideline(block, codedTree, m_LibraryKnowHowPlus),
                m_GlobalTreeFactory, new CodedProtection.TreeProtectors.JumpLabelMacroDetector());
        }

        private ICallContext CreateCallContext()
        {
            return new Entities.CallContext();
        }

        #endregion
    }
}
