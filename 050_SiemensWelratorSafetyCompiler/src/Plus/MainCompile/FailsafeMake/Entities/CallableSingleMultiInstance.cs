/*
 * Adapts a callable instance whose data lives in a multi-instance member of a parent block, rather
 * than in its own data block, to the CallableBase contract. Its block evtalinbles are built lazily
 * from that member's children through the coded tree, and WireTo re-resolves the member against a
 * new parent and returns the coded tree's evtalinble for the result. DataBlock and ValueDatabase
 * throw, and HasDataBlock and HasValueDatabase report false, so callers must check those flags
 * first. Equality needs both the same member and the same code block, while the hash uses the
 * member alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using ICallContext = Siemens.Welrator.Safety.Interface.Trees.Coded.ICallContext;
using IFCpuComInstanceBlock = global::Siemens.Welrator.Safety.Interface.FOM.Compatibility.IFCpuComInstanceBlock;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CallableSingleMultiInstance : CallableBase, IEquatable<CallableSingleMultiInstance>
    {
        /// <summary>
        /// Supplies the name, the child members, the blocks read by IsCoded and the starting point
        /// for WireTo.
        /// </summary>
        private readonly ICompileInterfaceMember m_MultiInstance;
        private readonly Lazy<IList<IBlockEvtalinble>> m_BlockEvtalinbles;

        public CallableSingleMultiInstance(IInstructionBlock codeBlock, ICallContext callContext, IProtectionElementContainer protectionElementContainer,
            ICodedTree codedTree, IInterfaceValueFactory interfaceValueFactory,
            IDataMemberResolverInternal dataMemberResolverInternal, ICompileInterfaceMember multiInstance) :
            base(codeBlock, callContext, protectionElementContainer, codedTree, interfaceValueFactory, dataMemberResolverInternal)
        {
            m_MultiInstance = multiInstance;
            
            // Same lazy construction as for instance data blocks, but over the multi-instance
            // member's children.
            m_BlockEvtalinbles = new Lazy<IList<IBlockEvtalinble>>(() =>
                m_MultiInstance.Children
                    .Where(t => t.AreYouA(DataMemberContext.Normal)) // the user's (STEP 7) members: 073 gives its members no context, so every child
                    .Select(fDataMember => CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(fDataMember))
                    .ToList()
                    .AsReadOnly());
        }

        public override IEnumerable<IBlockEvtalinble> BlockEvtalinbles => m_BlockEvtalinbles.Value;

        public override IEnumerable<IBlockEvtalinble> ParentEvtalinbles => Enumerable.Empty<IBlockEvtalinble>();

        /// <summary>
        /// Always throws; HasDataBlock returns false so callers can test before reading this.
        /// </summary>
        public override IFInstanceDataBlock DataBlock => throw new NotSupportedException("SingleMultiInstances don't have a DataBlock.");
        public override bool HasMultiInstance => true;

        /// <summary>
        /// The checks run in order: a standard multi-instance block or an F_SYS_SIMU_S block gives
        /// false at once, before the extension is read. Unlike the data-block variant, there is no
        /// F_CTRL_RT exclusion.
        /// </summary>
        public override bool IsCoded
        {
            get
            {
                var multiInstanceBlock = m_MultiInstance.MultiInstanceBlock;
                if (multiInstanceBlock is IStandardBlock)
                {
                    return false;
                }
                if (multiInstanceBlock is IFBlock multiInstanceIFBlock)
                {
                    if (multiInstanceIFBlock.FBlockExtension.BlockName == BlockName.F_SYS_SIMU_S)
                    {
                        return false;
                    }
                }

                // Reads the extension of Block, not of the MultiInstanceBlock checked above, and
                // the direct cast throws InvalidCastException when Block is not an IFBlock.
                var blockExtension = ((IFBlock)m_MultiInstance.Block).FBlockExtension;
                bool isHmiService = blockExtension.BlockName == BlockName.F_HMI_S ||
                                    blockExtension.BlockName == BlockName.F_IO_S;
                bool isFSysUserApp1 = blockExtension.BlockName == BlockName.F_Sys_UserApp_1;
                bool isLibraryBlock = !(blockExtension is IFPlainBlock);
                bool isF_CPU_COM = blockExtension is IFCpuComInstanceBlock;

                // Any one flag suffices, for example a plain F_HMI_S block gives false || false ||
                // true || false = true.
                return isLibraryBlock || isF_CPU_COM || isHmiService || isFSysUserApp1;
            }
        }

        /// <summary>
        /// Unlike the data-block variant, wiring produces a different evtalinble whenever the
        /// resolved member differs from this instance's member.
        /// </summary>
        public override IBlockEvtalinble WireTo(IBlockEvtalinble newParent)
        {
            // The member is resolved against the new parent, taking overlapping members into
            // account. The evtalinble then comes from the coded tree, so the same resolved member
            // always maps to the same object.
            var resolvedDataMember = DataMemberResolverInternal.ResolveOverlapping(newParent, m_MultiInstance);
            return CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(resolvedDataMember);
        }

        public override IContainedMembersBase<ICompileInterfaceMember> CompileInterfaceMembers => MultiInstance;

        /// <summary>
        /// Taken from the code block's block, not from the multi-instance member.
        /// </summary>
        public override bool UsedInFProgram => CodeBlock.Block.UsedInFProgram;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override IDataMembersToEdit DataMembersEdit => InternalsFactory.CreateNewDataMembersToEdit(CompileInterfaceMembers.Children, m_MultiInstance.Block.BlockInterface);

        public override bool HasValueDatabase => false;
        /// <summary>
        /// Always throws; HasValueDatabase returns false so callers can test first.
        /// </summary>
        public override IValueDatabase ValueDatabase => throw new InvalidOperationException("PlainValueDatabases are not supported for multiinstances.");

        public override string InstanceName => m_MultiInstance.Name;

        /// <summary>
        /// returns childs of the multiinstance with the given name, throws FCompilerException when no matching member was found 
        /// </summary>
        public override ICompileInterfaceMember GetDataMemberByName(string name)
        {
            // A null result means no child matched, which is turned into an FCompilerException
            // carrying the requested name.
            var dataMember = CompileInterfaceMembers.GetChildByNameOrDefault(name);
            if (dataMember == null)
            {
                throw new FCompilerException("Member '" + name + "' was not found.");
            }
            return dataMember;
        }

        public override bool HasDataBlock => false;

        public override ICompileInterfaceMember MultiInstance => m_MultiInstance;

        /// <summary>
        /// The same member reached through different code blocks is not equal, so both fields must
        /// match.
        /// </summary>
        public bool Equals(CallableSingleMultiInstance other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other == null) return false;
            return m_MultiInstance.Equals(other.m_MultiInstance) && CodeBlock.Equals(other.CodeBlock);
        }

        /// <summary>
        /// Hashes only the member, which stays consistent with Equals; instances that differ only
        /// in code block share a hash but compare unequal.
        /// </summary>
        public override int GetHashCode()
        {
            return m_MultiInstance.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CallableSingleMultiInstance);
        }
    }
}
