using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.Platform.DI;
using Siemens.Welrator.Lang.BlockHandling.Platform.DK;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Common.PlusSequence;
using Siemens.Welrator.Lang.Common.PlusSequence.Compilation.BlockCompiler;
using Siemens.Welrator.Lang.Context;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Internal.IdentManager.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.PlusSequence
{
    /// <summary>
    ///     STL related block information.
    /// </summary>
    internal sealed class StlBlockInformation : IStlBlockInformation
    {
        /// <summary>
        /// Created on first access through IdentReleaseList, so blocks that never release an ident
        /// allocate no list.
        /// </summary>
        private List<IIdent> m_IdentReleaseList;

        /// <summary>
        /// list of idents without a cross reference, which shoud not be optimized
        /// </summary>
        public IList<IIdent> IdentReleaseList => m_IdentReleaseList ?? (m_IdentReleaseList = new List<IIdent>());

        /// <summary>
        ///     Signals if the most recent statement used the NEGATIVE EDGE translation kernel.
        /// </summary>
        public bool NFL { get; set; }

        /// <summary>
        ///     Signals that a closing bracket occured prior an opening bracket. The statement who has been currently compiled was
        ///     a closing bracket.
        /// </summary>
        public bool ClosingBracketBeforeOpenBracket { get; set; }

        /// <summary>
        ///     The statement id of the statement who was the closing bracket. This is required for DLL generation.
        /// </summary>
        public int ClosingBracketBeforeOpenBracketStatementUId { get; set; }

        /// <summary>
        ///     Signals that the STL network of the block ends with an open bracket after a boolean connection statement with the
        ///     focus.
        /// </summary>
        public bool STLNetworkEndsWithOpenAndBeforeOR { get; set; }

        /// <summary>
        ///     The current bracket stack which is now in use for the current opening bracket.
        /// </summary>
        public BracketStack CurrentBracketStack
        {
            get
            {
                // The constructor seeds one stack, so the list is empty only if a caller cleared
                // it.
                if (BracketStackList.Count > 0)
                {
                    return BracketStackList[BracketStackList.Count - 1];
                }

                // With an empty list this returns a new detached stack on every call, so values
                // set on it are lost and nothing is added to BracketStackList.
                return new BracketStack();
            }
        }

        /// <summary>
        ///     The list of all bracket stack which have been used.
        /// </summary>
        public List<BracketStack> BracketStackList { get; }

        /// <summary>
        ///     Number of currently open brackets. Much similar to BracketStackList.Count.
        /// </summary>
        public int OpenBrackets { get; set; }

        /// <summary>
        ///     Returns the the offset native ident for bracket stuff.
        /// </summary>
        /// <value>
        ///     The local ar1 offset.
        /// </value>
        public INativeIdent LocalAR1Offset { get; }

        /// <summary>
        ///     Returns the the offset native ident for bracket stuff.
        /// </summary>
        /// <value>
        ///     The local ar2 offset.
        /// </value>
        public INativeIdent LocalAR2Offset { get; }

        /// <summary>
        ///     Returns the the range native ident for bracket stuff.
        /// </summary>
        /// <value>
        ///     The local ar1 range.
        /// </value>
        public INativeIdent LocalAR1Range { get; }

        /// <summary>
        ///     Returns the the range native ident for bracket stuff.
        /// </summary>
        /// <value>
        ///     The local ar2 range.
        /// </value>
        public INativeIdent LocalAR2Range { get; }



        /// <summary>
        /// Seeds one bracket stack so CurrentBracketStack returns a stored stack that later writes
        /// persist on.
        /// </summary>
        internal StlBlockInformation()
        {
            BracketStackList = new List<BracketStack> {new BracketStack()};
        }

        /// <summary>
        ///     Constructor fills some fields with default vales.
        /// </summary>
        internal StlBlockInformation(IPlusCodeBlock myBlock, bool hasStlNetworks) : this()
        {
            if (myBlock == null)
            {
                throw new ArgumentNullException("myBlock");
            }

            // Initialize
            NFL = false;
            // These writes go to the seeded stack from this(), which CurrentBracketStack returns
            // because the list has exactly one entry here.
            CurrentBracketStack.ORinUse = false;
            CurrentBracketStack.ORinProgress = false;
            OpenBrackets = 0;

            // Without statement-list networks the four register idents stay null, so callers must
            // not read them for such blocks.
            if (hasStlNetworks)
            {
                IIdentFactory identFactory = myBlock.IdentManager.IdentFactory;
                // The offset idents are IntDynamic compiler locals, index 0 for AR1 and index 1
                // for AR2.
                LocalAR1Offset = identFactory.CreateNativeIdent(Location.IntDynamic, OperandScope.COMPILER, 0);

                LocalAR2Offset = identFactory.CreateNativeIdent(Location.IntDynamic, OperandScope.COMPILER, 1);

                // The range idents are WordDynamic compiler locals with the same index pairing, 0
                // for AR1 and 1 for AR2.
                LocalAR1Range = identFactory.CreateNativeIdent(Location.WordDynamic, OperandScope.COMPILER, 0);

                LocalAR2Range = identFactory.CreateNativeIdent(Location.WordDynamic, OperandScope.COMPILER, 1);

                // Marked as used so the idents are kept even though no statement refers to them
                // directly.
                LocalAR1Offset.Used = true;
                LocalAR2Offset.Used = true;
                LocalAR1Range.Used = true;
                LocalAR2Range.Used = true;
            }

           
        }
    }
}
