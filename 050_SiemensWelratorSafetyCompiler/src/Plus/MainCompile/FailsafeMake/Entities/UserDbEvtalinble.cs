/*
 * Presents a shared data block as a block evtalinble with no children and no parents. It exposes
 * the data block, its compile interface and a value database, and it reports that it is coded.
 * Code block, multi-instance member, callable and root callable throw InvalidOperationException,
 * and the matching Has flags are false, which tells callers which members they can read. Two
 * instances are equal only when they wrap the same data block object.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Compiler.Interfaces.Trees.Coded.Factory;

    /// <summary>
    /// Evtalinble for a shared data block. It has a data block and a value database, but no code
    /// block, callable or multi-instance member.
    /// </summary>
    internal class UserDbEvtalinble : IBlockEvtalinble, IHasInstance, IEquatable<UserDbEvtalinble>
    {
        /// <summary>
        /// The wrapped block is also the identity key used by Equals and GetHashCode.
        /// </summary>
        private readonly IFSharedDataBlock m_FSharedDataBlock;
        private readonly ICodedTreeInternalsFactory m_InternalsFactory;

        public UserDbEvtalinble(
            IFSharedDataBlock fSharedDataBlock, 
            ICodedTreeInternalsFactory internalsFactory, 
            IValueDatabase valueDatabase, 
            IProtectionElementContainer protectionElementContainer)
        {
            // Only the data block and value database are required; a null factory shows up only
            // when DataMembersEdit is read.
            if (fSharedDataBlock == null)
            {
                throw new ArgumentNullException(nameof(fSharedDataBlock));
            }
            if (valueDatabase == null)
            {
                throw new ArgumentNullException(nameof(valueDatabase));
            }
            m_FSharedDataBlock = fSharedDataBlock;
            m_InternalsFactory = internalsFactory;
            ValueDatabase = valueDatabase;
            ProtectionElementContainer = protectionElementContainer;
        }

        /// <summary>
        /// Both link sequences are empty, so nothing is nested in or above a shared data block.
        /// </summary>
        public IEnumerable<IBlockEvtalinble> BlockEvtalinbles => Enumerable.Empty<IBlockEvtalinble>();

        public IEnumerable<IBlockEvtalinble> ParentEvtalinbles => Enumerable.Empty<IBlockEvtalinble>();

        public IInstructionBlock CodeBlock
        {
            get { throw new InvalidOperationException("A UserDbEvtalinble does not have a coded block."); }
        }

        public bool HasCodeBlock => false;

        public IFDataBlock DataBlock => m_FSharedDataBlock;

        public bool HasDataBlock => true;

        public ICompileInterfaceMember MultiInstance
        {
            get { throw new InvalidOperationException("A UserDbEvtalinble does not have a multi instance data member."); }
        }

        public bool HasMultiInstance => false;

        /// <summary>
        /// Reports coded unconditionally, whatever the block contains.
        /// </summary>
        public bool IsCoded => true;

        public ICompileInterfaceMember GetDataMemberByName(string name)
        {
            // Resolves the name through the block's compile interface, so the result for an
            // unknown name is whatever GetCompileInterfaceMember returns.
            return m_FSharedDataBlock.CompileInterface.GetCompileInterfaceMember(name);
        }

        public bool HasCallable => false;

        public ICallable Callable
        {
            get { throw new InvalidOperationException("UserDb Accesables does not have a callable."); }
        }

        public ICallable RootParentCallable
        {
            get { throw new InvalidOperationException("UserDb Accesables does not have a callable."); }
        }

        public IContainedMembersBase<ICompileInterfaceMember> CompileInterfaceMembers => DataBlock.CompileInterface;

        /// <summary>
        /// Each read creates a new edit object from the top-level compile interface members and the
        /// block interface.
        /// </summary>
        public IDataMembersToEdit DataMembersEdit => m_InternalsFactory.CreateNewDataMembersToEdit(CompileInterfaceMembers.Children, DataBlock.BlockInterface);

        public bool HasValueDatabase => true;

        public IValueDatabase ValueDatabase { get; }

        public IProtectionElementContainer ProtectionElementContainer { get; }

        public bool Equals(UserDbEvtalinble other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }
            // The blocks are compared by reference, not by their own Equals, so wrappers over the
            // same block instance compare equal even if they hold different value databases.
            return ReferenceEquals(m_FSharedDataBlock, other.m_FSharedDataBlock);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UserDbEvtalinble);
        }

        public override int GetHashCode()
        {
            return m_FSharedDataBlock.GetHashCode();
        }
    }
}
