/*
 * Wraps an instruction that calls a library block and finds the called safety code block by
 * version GUID. The block is looked up lazily among all code blocks of the failsafe program on the
 * parent block's CPU and cached once found. A caller can preset it through the explicit
 * ILibBlockCallWrapper method to skip the search. BlockType and HasCodeBlock both read through the
 * CodeBlock property.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    internal class LibBlockCallWrapper : IdentWrapperBase<IInstruction>, ILibBlockCallWrapper
    {
        /// <summary>
        /// Holds the called block once known; null means not yet found.
        /// </summary>
        private IFCodeBlock m_CodeBlock;

        public LibBlockCallWrapper(IInstruction ident, IFBlock fBlock, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, fBlock, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
        {
        }

        protected override IdentKind GetIdentKind()
        {
            // No DataAccess flag is set, so data-access kind checks are false for library calls.
            return IdentKind.CodeBlockAccess | IdentKind.LibraryBlockCall;
        }

        public Guid VersionGuid
        {
            get
            {
                return (Guid)this.IecplIdent.VersionId;
            }
        }

        public IFCodeBlock CodeBlock
        {
            get 
            {
                // Only a non-null result is kept, so a failed lookup runs again on the next read.
                if (m_CodeBlock == null)
                {
                    this.TryGetLibBlockFromInstruction(IecplIdent, out m_CodeBlock);
                }
                return m_CodeBlock;
            }
        }

        /// <summary>
        /// Gets the library block type.
        /// </summary>
        public BlockClass BlockType
        {
            get
            {
                return this.CodeBlock.BlockType;
            }
        }

        /// <summary>
        /// Gets a value indicating if the called block has been found.
        /// </summary>
        public bool HasCodeBlock
        {
            get 
            {
                return this.CodeBlock != null; 
            }
        }
        
        void ILibBlockCallWrapper.PreSetCalledCodeBlock(IFCodeBlock block)
        {
            // A preset block skips the search on later reads; presetting null makes the next read
            // search again.
            m_CodeBlock = block;
        }

        private bool TryGetLibBlockFromInstruction(IInstruction instruction, out IFCodeBlock fBlock)
        {
            FBlockIdentity predicateIdentity = new FBlockIdentity(BlockMainRole.PlainLogic, BlockOrigin.Library, BlockGroup.Undefined, BlockName.Undefined);
            // The parent is cast to IFBlock, the type the constructor requires. Candidates are
            // code blocks whose extension is a library block of library origin with the
            // instruction's version GUID; role is tested below, and group and name are not
            // compared.
            IList<IFLibraryBlock> libraryBlocks = ((IFBlock)BlockParent).FCpu.FailsafeProgram.GetAllFBlocks().OfType<IFCodeBlock>().Select(t => t.FBlockExtension).OfType<IFLibraryBlock>().Where(t => t.Origin == predicateIdentity.Origin && t.VersionGuid.Equals((Guid)instruction.VersionId)).ToList();
            IFLibraryBlock bestMatch = null;
            fBlock = null;

            // With several candidates the first with the PlainLogic role wins, and none with that
            // role means no match; a single candidate is taken whatever its role. Example:
            // candidates with roles X and PlainLogic give the second; a lone candidate of role X
            // gives that one.
            if (libraryBlocks.Count > 1)
            {
                bestMatch = libraryBlocks.FirstOrDefault(t => t.Role == predicateIdentity.Role);
            }
            else if (libraryBlocks.Count == 1)
            {
                bestMatch = libraryBlocks.First();
            }

            if (bestMatch != null)
            {
                fBlock = bestMatch.GetFBlock<IFCodeBlock>();
                return true;
            }

            return false;
        }
    }
}
