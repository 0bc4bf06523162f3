/*
 * Builds the compile interface of a coded block from its plain block. A factory creates a coded
 * interface wrapper, and within one edit session the filtered plain members are inserted, a
 * multi-instance is added for each called FC, and the interface is then protected. Subclasses
 * change only the member filter: the knowledgebase variant also drops members that library
 * know-how classifies as excluded, and the instance DB variant inherits that behaviour unchanged.
 * NoInterfaceCreationNeededCreator does nothing for blocks that need no coded interface.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IInterfaceCreator = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators.IInterfaceCreator;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.CodedBlocks
{
    /// <summary>
    /// A coded creator that subsequently transforms the FProgram content to generate a functional coded.
    /// </summary>
    internal class CodedInterfaceCreator : IInterfaceCreator
    {
        /// <summary>
        /// Creates the coded interface wrapper that performs the inserts.
        /// </summary>
        private readonly IFailsafeMainCompileBlFactory m_MainCompileBlFactory;
        /// <summary>
        /// Protects the coded interface after all members are inserted.
        /// </summary>
        private readonly IFailsafeCodedProtection m_CodedProtection;
        /// <summary>
        /// Each extension can veto a plain member, so that member gets no coded representation.
        /// </summary>
        private readonly IEnumerable<ICodedInterfaceGuidelineFactoryExtension> m_CodedInterfaceGuidelineFactoryExtensions;

        /// <summary>
        /// All three dependencies are required, and a null argument fails here instead of during a
        /// later compile.
        /// </summary>
        public CodedInterfaceCreator(IFailsafeMainCompileBlFactory mainCompileBlFactory, IFailsafeCodedProtection codedProtection,
            IEnumerable<ICodedInterfaceGuidelineFactoryExtension> codedInterfaceGuidelineFactoryExtensions)
        {
            if (null == mainCompileBlFactory)
            {
                throw new ArgumentNullException("mainCompileBlFactory");
            }

            if (null == codedProtection)
            {
                throw new ArgumentNullException("codedProtection");
            }

            if (null == codedInterfaceGuidelineFactoryExtensions)
            {
                throw new ArgumentNullException("codedInterfaceGuidelineFactoryExtensions");
            }
            
            m_MainCompileBlFactory = mainCompileBlFactory;
            m_CodedProtection = codedProtection;
            m_CodedInterfaceGuidelineFactoryExtensions = codedInterfaceGuidelineFactoryExtensions;
        }


        /// <summary>
        /// Public entry point. The plain block is taken from the coded block itself, so the coded
        /// block must already be linked to its plain block.
        /// </summary>
        public void CreateInterface(IFCodedBlock codedBlock)
        {
            var plain = codedBlock.PlainBlock;

            CreateInterface(plain, codedBlock);
        }

        private void CreateInterface(IFPlainBlock plain, IFCodedBlock codedBlock)
        {
            var codedInterface = m_MainCompileBlFactory.CreateCodedInterface(codedBlock);

            // All inserts and the protection share one edit session, which is closed when the
            // using block ends.
            using (var eS = codedBlock.FBlock.CompileInterface.CreateEditSession())
            {
                codedInterface.InsertPlainInterface(GetDataMembersToInsertInCoded(plain), eS);

                foreach (var referencedFC in GetAllReferencedFCs(plain))
                {
                    // A multi-instance is added for each called FC, as listed by
                    // GetAllReferencedFCs.
                    codedInterface.InsertMultiInstanceFor(referencedFC, eS);
                }

                // Protection runs last within the same session, after every member and
                // multi-instance has been inserted.
                m_CodedProtection.ProtectInterface(codedBlock, eS);
            }
        }

        private IEnumerable<IFPlainBlock> GetAllReferencedFCs(IFPlainBlock plain)
        {
            // Only call references of the plain block are collected.
            var BlockReferences = plain.FBlock.UsedReferences(BlockReferenceType.Call, false);
            // User plain blocks are filtered to FCs, and library FCs are appended as they are. The
            // two sets are concatenated without removing duplicates.
            return (BlockReferences.AllUserPlainBlocks.Where(t => t.FBlock.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FC)).Concat(BlockReferences.AllLibraryFcs);
        }

        /// <summary>
        /// Virtual so subclasses can narrow the member set further. The base returns the plain
        /// compile interface members minus any that an extension vetoes.
        /// </summary>
        protected virtual IEnumerable<ICompileInterfaceMember> GetDataMembersToInsertInCoded(IFPlainBlock plain)
        {
            var members = plain.FBlock.CompileInterface.Children;

            // With no extensions the filter is skipped, and all plain members pass unchanged.
            if (m_CodedInterfaceGuidelineFactoryExtensions.Any())
            {
                // A member is dropped if any extension reports it has no coded representation for
                // this plain block. The filter is lazy and is evaluated when the members are
                // enumerated.
                members = members.Where(t => !m_CodedInterfaceGuidelineFactoryExtensions.Any(x => x.IsPlainMemberWithoutCodedRepresentation(t, plain)));
            }

            return members;
        } 
    }

    /// <summary>
    /// A coded creator that subsequently transforms the FProgram content to generate a functional coded.
    /// </summary>
    internal class InstanceDbKnowledgebaseFilteredCodedInterfaceCreator : KnowledgebaseFilteredCodedInterfaceCreator
    {
        /// <summary>
        /// Defines the members, which are not transferred from the plain to the coded interface, for the InstanceDBs
        /// </summary>
        public InstanceDbKnowledgebaseFilteredCodedInterfaceCreator(IFailsafeMainCompileBlFactory mainCompileBlFactory, IFailsafeCodedProtection codedProtection,
            ILibraryKnowHowPlus libraryKnowHowPlus, IEnumerable<ICodedInterfaceGuidelineFactoryExtension> codedInterfaceGuidelineFactoryExtensions)
            : base(mainCompileBlFactory, codedProtection, libraryKnowHowPlus, codedInterfaceGuidelineFactoryExtensions)
        {
        }
    }

    /// <summary>
    /// A coded creator that subsequently transforms the FProgram content to generate a functional coded.
    /// </summary>
    internal class KnowledgebaseFilteredCodedInterfaceCreator : CodedInterfaceCreator
    {
 
        /// <summary>
        /// Source of per-member classifications used to drop members from the coded interface.
        /// </summary>
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
      
        /// <summary>
        /// Defines the members, which are not transferred from the plain to the coded interface
        /// </summary>
        public KnowledgebaseFilteredCodedInterfaceCreator(IFailsafeMainCompileBlFactory mainCompileBlFactory, IFailsafeCodedProtection codedProtection,
            ILibraryKnowHowPlus libraryKnowHowPlus, IEnumerable<ICodedInterfaceGuidelineFactoryExtension> codedInterfaceGuidelineFactoryExtensions)
            : base(mainCompileBlFactory, codedProtection, codedInterfaceGuidelineFactoryExtensions)
        {
            if (null == libraryKnowHowPlus)
            {
                throw new ArgumentNullException("libraryKnowHowPlus");
            }
            
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        /// <summary>
        /// Applies the base filters first. It then drops members whose know-how type is
        /// IsFailsafeReintegration, IsNotInWCRC or IsModuleParameter, so a member classified as
        /// IsModuleParameter never reaches the coded interface.
        /// </summary>
        protected override IEnumerable<ICompileInterfaceMember> GetDataMembersToInsertInCoded(IFPlainBlock plain)
        {
            var members = base.GetDataMembersToInsertInCoded(plain);

            var knowledgebaseInformation = m_LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(plain.FBlock);

            // When the knowledgebase has no information for this block, the members from the base
            // filters are returned unchanged.
            if (knowledgebaseInformation.Any())
            {
                return members.Where(t => knowledgebaseInformation.GetMemberType(t.Name) != MemberTypeEnum.IsFailsafeReintegration
                    && knowledgebaseInformation.GetMemberType(t.Name) != MemberTypeEnum.IsNotInWCRC
                    && !(knowledgebaseInformation.GetMemberType(t.Name) == MemberTypeEnum.IsModuleParameter)
                    );
            }

            return members;
        }
    }

    /// <summary>
    /// Interface creator for coded blocks whose interface needs no creation. CreateInterface leaves
    /// the coded block untouched.
    /// </summary>
    internal class NoInterfaceCreationNeededCreator : IInterfaceCreator

    {
        #region IInterfaceCreator Members

        public void CreateInterface(IFCodedBlock codedBlock)
        {
            //Nothing to do here
        }
        #endregion
    }
}
