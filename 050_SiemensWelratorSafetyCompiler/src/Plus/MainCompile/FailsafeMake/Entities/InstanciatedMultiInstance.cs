/*
 * Presents one multi-instance member of an instance data block as its own evaluable block, tied to
 * a runtime group. Code questions (code block, callable, coding) go to the wrapped evtalinble,
 * while data questions go to the member and its instance data block. Two lists are built lazily on
 * first read: the wrapped evtalinble's rewirable children, rebound to this object, and the chain
 * of enclosing evtalinbles from the coded tree, which ends with the instance data block's. Two
 * objects are equal when member and runtime group match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    [DebuggerDisplay("{DebugString(),nq}")]
    internal class InstanciatedMultiInstance : IBlockInstance, IBlockEvtalinbleWithIdb, IBlockEvtalinble, IHasInstance, IBlockEvtalinbleWiring, IEquatable<InstanciatedMultiInstance>
    {
        /// <summary>
        /// Only the first three arguments are checked for null; the factory and protection
        /// container are stored as given.
        /// </summary>
        public InstanciatedMultiInstance(IBlockEvtalinble multiInstanceEvtalinble, ICompileInterfaceMember dataMember, IFRuntimegroup runtimegroup, ICodedTree codedTree, ICodedTreeInternalsFactory internalsFactory, IProtectionElementContainer protectionElementContainer)
        {
            m_MultiInstanceEvtalinble = multiInstanceEvtalinble ?? throw new ArgumentNullException(nameof(multiInstanceEvtalinble));
            MultiInstance = dataMember ?? throw new ArgumentNullException(nameof(dataMember));
            Runtimegroup = runtimegroup ?? throw new ArgumentNullException(nameof(runtimegroup));
            m_InternalsFactory = internalsFactory;
            ProtectionElementContainer = protectionElementContainer;
            // The member's block must be an instance data block, or this cast throws and
            // construction fails.
            DataBlock = (IFInstanceDataBlock)MultiInstance.Block;

            // Only evtalinbles that can be rewired are kept, each rebound to this instance. The
            // list is built once, on first use, without thread-safety.
            m_BlockEvtalinbles = new Lazy<IList<IBlockEvtalinble>>(() => m_MultiInstanceEvtalinble.BlockEvtalinbles.OfType<IBlockEvtalinbleWiring>().Select(x => x.WireTo(this)).ToList().AsReadOnly(), false);
            m_ParentEvtalinbles = new Lazy<IList<IBlockEvtalinble>>(() =>
            {
                var parentEvtalinbles = new List<IBlockEvtalinble>();
                // Only parents that are multi-instance blocks are kept, in the order Parents
                // yields them, each looked up or created once in the coded tree.
                parentEvtalinbles.AddRange(MultiInstance.Parents.Where(t => t.AreYouA(DataMemberContext.multiInstanceBlock)).Select(parent => codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(parent)));
                // Appending the data block's evtalinble last guarantees the list is never empty,
                // which First() and Last() in the members below rely on.
                parentEvtalinbles.Add(codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>((IFDataBlock)DataBlock));

                return parentEvtalinbles.AsReadOnly();
            }, false);
        }

        public IFRuntimegroup Runtimegroup { get; }

        public IEnumerable<IBlockEvtalinble> BlockEvtalinbles => m_BlockEvtalinbles.Value;

        public IEnumerable<IBlockEvtalinble> ParentEvtalinbles => m_ParentEvtalinbles.Value;

        public IInstructionBlock CodeBlock => m_MultiInstanceEvtalinble.CodeBlock;

        public bool HasCodeBlock => m_MultiInstanceEvtalinble.HasCodeBlock;

        public IFInstanceDataBlock DataBlock { get; }
        IFDataBlock IHasInstance.DataBlock => DataBlock;
        public bool HasDataBlock => true;

        public ICompileInterfaceMember MultiInstance { get; }
        public bool HasMultiInstance => true;

        public bool IsCoded => m_MultiInstanceEvtalinble.IsCoded;

        public ICompileInterfaceMember GetDataMemberByName(string name)
        {
            return MultiInstance.GetChildByName(name);
        }

        public bool HasCallable
        {
            get { return m_MultiInstanceEvtalinble.HasCallable; }
        }

        public ICallable Callable
        {
            get { return m_MultiInstanceEvtalinble.Callable; }
        }

        public ICallable RootParentCallable
        {
            // With no multi-instance parent, the list holds only the data block's evtalinble, so
            // that one supplies the callable.
            get { return ParentEvtalinbles.First().Callable; }
        }

        public IContainedMembersBase<ICompileInterfaceMember> CompileInterfaceMembers
        {
            get { return MultiInstance; }
        }

        public IDataMembersToEdit DataMembersEdit
        {
            // A new edit object is built on every read, so callers should keep the one they obtain
            // rather than read the property again.
            get { return m_InternalsFactory.CreateNewDataMembersToEdit(CompileInterfaceMembers.Children, DataBlock.BlockInterface); }
        }

        public bool HasValueDatabase => true;

        /// <summary>
        /// Values come from the last parent evtalinble, which is always the instance data block's.
        /// </summary>
        public IValueDatabase ValueDatabase => ParentEvtalinbles.Last().ValueDatabase;
        public IProtectionElementContainer ProtectionElementContainer { get; }
        /// <summary>
        /// The object is already bound to its own instance, so the argument is ignored and no copy
        /// is made.
        /// </summary>
        public IBlockEvtalinble WireTo(IBlockEvtalinble blockEvtalinble)
        {
            return this;
        }

        private readonly IBlockEvtalinble m_MultiInstanceEvtalinble;
        private readonly ICodedTreeInternalsFactory m_InternalsFactory;
        private readonly Lazy<IList<IBlockEvtalinble>> m_BlockEvtalinbles;
        private readonly Lazy<IList<IBlockEvtalinble>> m_ParentEvtalinbles;
        /// <summary>
        /// Identity ignores the wrapped evtalinble and factory, so two wrappers over the same
        /// member and runtime group compare equal.
        /// </summary>
        public bool Equals(InstanciatedMultiInstance other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other == null)
                return false;

            return MultiInstance.Equals(other.MultiInstance) && Runtimegroup.Equals(other.Runtimegroup);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as InstanciatedMultiInstance);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // XOR of both hashes keeps GetHashCode consistent with Equals, which uses the same
                // two values.
                return MultiInstance.GetHashCode() ^ Runtimegroup.GetHashCode();
            }
        }

        protected virtual string DebugString()
        {
            var sb = new StringBuilder();
            sb.Append(GetType().GetCompactName());
            sb.Append($" {DataBlock.Name}({DataBlock.FunctionBlock.Name}).");
            // Walking Parents in reverse builds a dotted path such as "Type
            // DB(FB).outer(FBa).inner(FBb)", listing only multi-instance parents.
            foreach (var c in MultiInstance.Parents.Reverse())
            {
                if (c.AreYouA(DataMemberContext.multiInstanceBlock))
                {
                    sb.Append($"{c.Name}({c.MultiInstanceBlock.Name}).");
                }
            }
            sb.Append($"{MultiInstance.Name}({MultiInstance.MultiInstanceBlock.Name})");
            return sb.ToString();
        }
    }
}
