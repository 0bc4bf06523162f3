/*
 * Stands in for a multi-instance or UDT-typed member without building its children up front. Every
 * access to position or children creates a fresh DerivedInterfaceMember over the compile interface
 * of the UDT or of the multi-instance block, and forwards the call to it. Nothing is cached, so
 * each call repeats that work.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    [DebuggerDisplay("{FullPath}")]
    internal class LazyDerivedInterfaceMember : CompileInterfaceMemberBase
    {
        private readonly IInterfaceMember m_InterfaceMember;

        /// <summary>
        /// The base receives null for the multi-instance block; the block is read from the
        /// interface member when needed.
        /// </summary>
        public LazyDerivedInterfaceMember([NotNull] IDataMemberResolver dataMemberResolver,
            [NotNull] ICompileInterfaceMember parent, [NotNull] IInterfaceMember interfaceMember)
            : base(dataMemberResolver, parent, interfaceMember.Name, interfaceMember.TypeData, interfaceMember.Section, parent.HasBlock ? parent.Block : null, interfaceMember.IsUdt ? interfaceMember.Udt : null,
                interfaceMember.IsMemberOfUdtTypeInterface ? interfaceMember.RelatedUdtFromTypeInterface : null,
                interfaceMember.AreYouA(DataMemberContext.FDataMember) ? interfaceMember.ArrayIndices : null, interfaceMember.AreYouA(DataMemberContext.FDataMember) ? interfaceMember.ArrayName : null,
                interfaceMember.DataMemberContext, interfaceMember.IsMultiInstance, null, interfaceMember.IsReferenceOnlyMember, false)
        {
            m_InterfaceMember = interfaceMember;
        }

        public override uint LocalPosition
        {
            get
            {
                return CreateDerivedMember().LocalPosition;
            }
        }

        public override IEnumerable<ICompileInterfaceMember> Children
        {
            get
            {
                ICompileInterfaceMember derivedMember;
                // A member that is neither UDT nor multi-instance simply has no children here,
                // whereas LocalPosition and the lookups throw for it.
                return TryCreateDerivedMember(out derivedMember) ? derivedMember.Children : Enumerable.Empty<ICompileInterfaceMember>();
            }
        }

        public override ICompileInterfaceMember GetChildByNameOrDefault(string childName)
        {
            return CreateDerivedMember().GetChildByNameOrDefault(childName);
        }

        public override ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index)
        {
            return CreateDerivedMember().GetChildByArrayIndexOrDefault(index);
        }

        /// <summary>
        /// Asks the wrapped interface member directly, because the base was given no block.
        /// </summary>
        public override bool TryGetMultiInstanceBlock(out IOfflineBlockBase block)
        {
            return m_InterfaceMember.TryGetMultiInstanceBlock(out block);
        }

        private ICompileInterfaceMember CreateDerivedMember()
        {
            ICompileInterfaceMember derivedMember;
            if (TryCreateDerivedMember(out derivedMember))
            {
                return derivedMember;
            }
            throw new System.InvalidOperationException("The LazyDerivedInterfaceMember is neither MultiInstanceBlock nor an udt.");
        }

        /// <summary>
        /// The UDT case is checked first and derives from the UDT's compile interface root;
        /// otherwise the multi-instance block's root is used with the block-taking constructor. In
        /// both cases the allowed child sections follow the interface member's UDT flag. Both roots
        /// must be ICompileInterfaceRoot, or the cast throws InvalidCastException. The new member
        /// is attached to RealParent, not to this wrapper.
        /// </summary>
        private bool TryCreateDerivedMember(out ICompileInterfaceMember derivedMember)
        {
            if (IsUdt)
            {
                derivedMember = new DerivedInterfaceMember<ICompileInterfaceMember>(DataMemberResolver, RealParent, ((ICompileInterfaceRoot)Udt.UdtCompileInterface).Root, m_InterfaceMember);
                return true;
            }
            IOfflineBlockBase multiInstanceBlock;
            if (TryGetMultiInstanceBlock(out multiInstanceBlock))
            {
                derivedMember = new DerivedInterfaceMember<ICompileInterfaceMember>(DataMemberResolver,
                    RealParent, ((ICompileInterfaceRoot)multiInstanceBlock.CompileInterface).Root, m_InterfaceMember, multiInstanceBlock);
                return true;
            }
            derivedMember = null;
            return false;
        }
    }
}
