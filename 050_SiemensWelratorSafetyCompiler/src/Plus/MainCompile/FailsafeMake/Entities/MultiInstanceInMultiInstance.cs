/*
 * Represents a multi-instance data member nested inside another block evtalinble. Code block,
 * callable and coded state come from that enclosing evtalinble, while data members come from the
 * wrapped member. Child evtalinbles are built on first read by calling WireTo with this wrapper on
 * each wiring-capable child of the enclosing evtalinble. Parent evtalinbles are built the same
 * way, from the member's parents that lie in a multi-instance block context. There is no data
 * block or value database, so those getters throw and their Has flags are false.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// The debugger view calls DebuggerDisplay() to show the dotted address path of the wrapped
    /// member.
    /// </summary>
    [DebuggerDisplay("(MultiInstanceInMultiInstance) CodeBlock:{CodeBlock.FBlock.Name} MultiInstance:{MultiInstance.Name}  AddressInfo:{DebuggerDisplay()}")]
    internal class MultiInstanceInMultiInstance : IBlockEvtalinble, IHasInstance, IBlockEvtalinbleWiring, IEquatable<MultiInstanceInMultiInstance>
    {
        /// <summary>
        /// The enclosing evtalinble: code-related members forward to it, and its children are
        /// rewired onto this wrapper.
        /// </summary>
        private readonly IBlockEvtalinble m_MultiInstanceEvtalinble;
        private readonly ICodedTree m_CodedTree;
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal;
        private readonly Compiler.Interfaces.Trees.Coded.Factory.ICodedTreeInternalsFactory m_InternalsFactory;
        private readonly Lazy<IList<IBlockEvtalinble>> m_BlockEvtalinbles;
        private readonly Lazy<IList<IBlockEvtalinble>> m_ParentEvtalinbles;

        public MultiInstanceInMultiInstance(
            IBlockEvtalinble multiInstanceEvtalinble, 
            ICompileInterfaceMember dataMember, 
            ICodedTree codedTree, 
            IDataMemberResolverInternal dataMemberResolverInternal, 
            Compiler.Interfaces.Trees.Coded.Factory.ICodedTreeInternalsFactory codedTreeInternalsFactory, 
            IProtectionElementContainer protectionElementContainer)
        {
            // Only these four arguments are checked; the factory and protection container are
            // stored as given, and a null factory shows up only when DataMembersEdit is read.
            if (multiInstanceEvtalinble == null)
            {
                throw new ArgumentNullException(nameof(multiInstanceEvtalinble));
            }
            if (dataMember == null)
            {
                throw new ArgumentNullException(nameof(dataMember));
            }
            if (codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }
            if (dataMemberResolverInternal == null)
            {
                throw new ArgumentNullException(nameof(dataMemberResolverInternal));
            }
            m_MultiInstanceEvtalinble = multiInstanceEvtalinble;
            MultiInstance = dataMember;
            m_CodedTree = codedTree;
            m_DataMemberResolverInternal = dataMemberResolverInternal;
            m_InternalsFactory = codedTreeInternalsFactory;
            ProtectionElementContainer = protectionElementContainer;
            // Built on first read and then cached read-only. The false flag means it is not
            // thread-safe. Only children that implement IBlockEvtalinbleWiring are kept, each
            // rewired onto this instance.
            m_BlockEvtalinbles = new Lazy<IList<IBlockEvtalinble>>(
                () => m_MultiInstanceEvtalinble.BlockEvtalinbles.OfType<IBlockEvtalinbleWiring>().Select(x => x.WireTo(this)).ToList().AsReadOnly(), false);
            // Only parents in the multi-instance block context count, each mapped through the
            // coded tree to its evtalinble.
            m_ParentEvtalinbles = new Lazy<IList<IBlockEvtalinble>>(
                () => MultiInstance.Parents.Where(t => t.AreYouA(DataMemberContext.multiInstanceBlock)).Select(parent => m_CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(parent)).ToList().AsReadOnly(), false);
        }

        public IEnumerable<IBlockEvtalinble> BlockEvtalinbles => m_BlockEvtalinbles.Value;

        public IEnumerable<IBlockEvtalinble> ParentEvtalinbles => m_ParentEvtalinbles.Value;

        /// <summary>
        /// This forwarding means the wrapper and the enclosing evtalinble share one code block,
        /// callable and coded flag rather than each having its own.
        /// </summary>
        public IInstructionBlock CodeBlock => m_MultiInstanceEvtalinble.CodeBlock;

        public bool HasCodeBlock => m_MultiInstanceEvtalinble.HasCodeBlock;

        public IFDataBlock DataBlock
        {
            // Always throws; callers are expected to test HasDataBlock, which is always false
            // here.
            get { throw new InvalidOperationException("A MultiInstanceInMultiInstance does not have a data block."); }
        }

        public bool HasDataBlock => false;

        public ICompileInterfaceMember MultiInstance { get; }

        public bool HasMultiInstance => true;

        public bool IsCoded => m_MultiInstanceEvtalinble.IsCoded;

        /// <summary>
        /// The name is looked up among the wrapped member's children, not across the whole
        /// enclosing block.
        /// </summary>
        public ICompileInterfaceMember GetDataMemberByName(string name)
        {
            return MultiInstance.GetChildByName(name);
        }

        public bool HasCallable => m_MultiInstanceEvtalinble.HasCallable;

        public ICallable Callable => m_MultiInstanceEvtalinble.Callable;

        /// <summary>
        /// Takes the first entry in the order MultiInstance.Parents yields; First() throws
        /// InvalidOperationException if no parent is in the multi-instance block context.
        /// </summary>
        public ICallable RootParentCallable => ParentEvtalinbles.First().Callable;

        public IContainedMembersBase<ICompileInterfaceMember> CompileInterfaceMembers => MultiInstance;

        /// <summary>
        /// Each read creates a new edit object from the wrapped member's children and the block
        /// interface of the block the member belongs to.
        /// </summary>
        public IDataMembersToEdit DataMembersEdit => m_InternalsFactory.CreateNewDataMembersToEdit(CompileInterfaceMembers.Children, MultiInstance.Block.BlockInterface);

        public bool HasValueDatabase => false;

        /// <summary>
        /// Like DataBlock this always throws; HasValueDatabase reports false so callers can avoid
        /// it.
        /// </summary>
        public IValueDatabase ValueDatabase => throw new InvalidOperationException("PlainValueDatabases are not supported for MultiInstances.");

        public IProtectionElementContainer ProtectionElementContainer { get; }

        /// <summary>
        /// Finds the member in the given evtalinble that overlaps this instance and returns its
        /// evtalinble. The lazy child list calls this on each child with this instance.
        /// </summary>
        public IBlockEvtalinble WireTo(IBlockEvtalinble blockEvtalinble)
        {
            // The resolver searches the given evtalinble for the member overlapping MultiInstance,
            // and the coded tree returns the existing or a newly created evtalinble for that
            // member.
            return m_CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(m_DataMemberResolverInternal.ResolveOverlapping(blockEvtalinble, MultiInstance));
        }

        /// <summary>
        /// Identity is the wrapped member alone, so wrappers built from different enclosing
        /// evtalinbles still compare equal. GetHashCode keys on the same member to stay consistent.
        /// </summary>
        public bool Equals(MultiInstanceInMultiInstance other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }
            return MultiInstance.Equals(other.MultiInstance);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MultiInstanceInMultiInstance);
        }

        public override int GetHashCode()
        {
            return MultiInstance.GetHashCode();
        }

        [UsedImplicitly]
        public string DebuggerDisplay()
        {
            // Parents are walked in reverse, each written as name(block name) followed by a dot,
            // then the member itself; for Parents [p1, p2] and member m the result is
            // "p2(B2).p1(B1).m(Bm)".
            StringBuilder addressBuilder = new StringBuilder();
            foreach (ICompileInterfaceMember parent in MultiInstance.Parents.Reverse())
            {
                addressBuilder.Append(parent.Name + "(" + parent.MultiInstanceBlock.Name + ").");
            }
            addressBuilder.Append(MultiInstance.Name + "(" + MultiInstance.MultiInstanceBlock.Name + ")");
            return addressBuilder.ToString();
        }
    }
}
