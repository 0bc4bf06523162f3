/*
 * Adapts a block instance that owns its own instance data block to the CallableBase contract by
 * delegating data, names, member lookup and usage flags to the wrapped IFInstanceDataBlock. Its
 * block evtalinbles are built lazily from the compile interface children and obtained through the
 * coded tree, while parent evtalinbles are empty and WireTo returns the same object. The instance
 * has a value database and a data block, but no multi-instance member, and reading MultiInstance
 * throws. Equality and hashing look only at the wrapped data block, so two wrappers over the same
 * data block are equal even with different call contexts or code blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using ICallContext = Siemens.Welrator.Safety.Interface.Trees.Coded.ICallContext;
using IFCpuComInstanceBlock = global::Siemens.Welrator.Safety.Interface.FOM.Compatibility.IFCpuComInstanceBlock;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Callable instance that owns its own instance data block. It has no multi-instance member and
    /// no parent evtalinbles, and it always has a value database.
    /// </summary>
    internal class CallableInstanceDataBlock : CallableBase, IBlockInstance, IEquatable<CallableInstanceDataBlock>
    {
        /// <summary>
        /// Every data-related member delegates to this block, and Equals and GetHashCode are based
        /// on it alone.
        /// </summary>
        private readonly IFInstanceDataBlock m_InstanceDataBlock;
        /// <summary>
        /// Lazy, so the compile interface children are only walked and registered in the coded tree
        /// once BlockEvtalinbles is first read.
        /// </summary>
        private readonly Lazy<IList<IBlockEvtalinble>> m_BlockEvtalinbles;

        public CallableInstanceDataBlock(IInstructionBlock codeBlock, ICallContext callContext,
            IProtectionElementContainer protectionElementContainer, ICodedTree codedTree, IValueDatabase valueDatabase,
            IInterfaceValueFactory interfaceValueFactory, IDataMemberResolverInternal dataMemberResolverInternal,
            IFInstanceDataBlock instanceDataBlock, IFRuntimegroup runtimegroup) :
            base(codeBlock, callContext, protectionElementContainer, codedTree, interfaceValueFactory,
                dataMemberResolverInternal)
        {
            // HasValueDatabase always reports true, so a null value database is rejected here
            // rather than surfacing later when ValueDatabase is read.
            ValueDatabase = valueDatabase ?? throw new ArgumentNullException(nameof(valueDatabase));
            m_InstanceDataBlock = instanceDataBlock;
            Runtimegroup = runtimegroup;

            // The list is built on the first read of BlockEvtalinbles and then cached as
            // read-only. Every member (AreYouA(Normal) holds for all) is kept, and each evtalinble is
            // shared through the coded tree.
            m_BlockEvtalinbles = new Lazy<IList<IBlockEvtalinble>>(() =>
                m_InstanceDataBlock.CompileInterface.Children
                    .Where(t => t.AreYouA(DataMemberContext.Normal)) // the user's (STEP 7) members: 073 gives its members no context, so every child
                    .Select(member => CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(member))
                    .ToList()
                    .AsReadOnly());
        }

        public override IEnumerable<IBlockEvtalinble> BlockEvtalinbles => m_BlockEvtalinbles.Value;

        public override IEnumerable<IBlockEvtalinble> ParentEvtalinbles => Enumerable.Empty<IBlockEvtalinble>();

        public override IFInstanceDataBlock DataBlock => m_InstanceDataBlock;

        public override bool HasMultiInstance => false;

        /// <summary>
        /// Coded when the extension is a library block, an F_CPU_COM instance block or one of the
        /// three named system blocks, unless the function block is F_CTRL_RT, for example a library
        /// F_CTRL_RT instance gives true &amp;&amp; !true = false.
        /// </summary>
        public override bool IsCoded
        {
            get
            {
                var blockExtension = DataBlock.FBlockExtension;
                // Any extension that is not an IFPlainBlock counts as a library block here.
                bool isLibraryBlock = !(blockExtension is IFPlainBlock);
                bool isF_CPU_COM = blockExtension is IFCpuComInstanceBlock;
                bool isHmiService = blockExtension.BlockName == BlockName.F_HMI_S ||
                                    blockExtension.BlockName == BlockName.F_IO_S ||
                                    blockExtension.BlockName == BlockName.F_Sys_UserApp_1;

                // The F_CTRL_RT exclusion is applied last and overrides every reason for being
                // coded.
                return (isLibraryBlock || isF_CPU_COM || isHmiService) && !IsFunctionBlockCtrlRt();
            }
        }

        /// <summary>
        /// Checks the extension of the instance's function block, not the data block's own
        /// extension used in IsCoded, and matches the library display name by exact, case-sensitive
        /// string comparison.
        /// </summary>
        private bool IsFunctionBlockCtrlRt()
        {
            return DataBlock.FunctionBlock.FBlockExtension is IFLibraryBlock iFLibraryBlock &&
                   iFLibraryBlock.LibraryPartDisplayName == "F_CTRL_RT";
        }

        /// <summary>
        /// An instance with its own data block is not resolved against a parent, so wiring always
        /// yields this object unchanged.
        /// </summary>
        public override IBlockEvtalinble WireTo(IBlockEvtalinble newParent)
        {
            return this;
        }

        public override IContainedMembersBase<ICompileInterfaceMember> CompileInterfaceMembers =>
            m_InstanceDataBlock.CompileInterface;

        public override bool UsedInFProgram => DataBlock.UsedInFProgram;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public override IDataMembersToEdit DataMembersEdit =>
            InternalsFactory.CreateNewDataMembersToEdit(CompileInterfaceMembers.Children, m_InstanceDataBlock.BlockInterface);

        public override bool HasValueDatabase => true;
        public override IValueDatabase ValueDatabase { get; }

        public override string InstanceName => m_InstanceDataBlock.BlockName;

        public override ICompileInterfaceMember GetDataMemberByName(string name)
        {
            return m_InstanceDataBlock.CompileInterface.GetCompileInterfaceMember(name);
        }

        public override bool HasDataBlock => true;

        public override ICompileInterfaceMember MultiInstance
        {
            get { throw new NotSupportedException("CallableInstanceDataBlocks don't have a MultiInstance datamember!"); }
        }

        public IFRuntimegroup Runtimegroup { get; }

        /// <summary>
        /// Only the wrapped data block decides equality; the code block and call context passed to
        /// the base are not compared.
        /// </summary>
        public bool Equals(CallableInstanceDataBlock other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other == null) return false;
            return m_InstanceDataBlock.Equals(other.m_InstanceDataBlock);
        }

        /// <summary>
        /// Uses the same single field as Equals, so equal instances always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return m_InstanceDataBlock.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CallableInstanceDataBlock);
        }
    }
}
