/*
 * Records one access to a data member from a block, keeping the accessed member on top of what
 * PlainGlobalAccess stores. One constructor takes the network display number, runtimegroup and
 * ident directly, and the other hands a node to the base instead. Equals and GetHashCode look only
 * at AccessedMember and the exact runtime type, so two accesses to the same member from different
 * blocks or nodes compare equal.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class BlockAccess : PlainGlobalAccess, IBlockAccess
    {
        public BlockAccess(IFDataMember accessedMember, AccessType access, IFBlock block, UsageType usageType, bool isNoneCodedStandardParameter, bool isAckOpParameter, int networkDisplayNumber, IFRuntimegroup runtimegroupIdUsage, IIdentWrapper identWrapper)
            : base(access, block, usageType, isNoneCodedStandardParameter, isAckOpParameter, networkDisplayNumber, runtimegroupIdUsage, identWrapper)
        {
            AccessedMember = accessedMember;
        }

        public BlockAccess(IFDataMember accessedMember, AccessType access, IFBlock block, UsageType usageType, bool isNoneCodedStandardParameter, bool isAckOpParameter, IFNode node)
            : base(access, block, usageType, isNoneCodedStandardParameter, isAckOpParameter, node)
        {
            AccessedMember = accessedMember;
        }

        public IFDataMember AccessedMember { get; }

        public override bool Equals(object obj)
        {
            // Comparing exact types means an instance of a derived class never equals a
            // BlockAccess, even when both hold the same member.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return AccessedMember.Equals(((BlockAccess)obj).AccessedMember);
        }

        public override int GetHashCode()
        {
            return AccessedMember.GetHashCode();
        }

        /// <summary>
        /// The IsUdt check short-circuits, so Udt is read only for UDT members.
        /// </summary>
        public override bool IsFCompliantUdt => AccessedMember.IsUdt && AccessedMember.Udt.IsFailsafeCompliant;
    }
}
