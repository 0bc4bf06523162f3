/*
 * Describes a memory access over a fail-safe address range that collects one or more block usages
 * through its PlainGlobalAccess base. Equality compares only the address range, UDT compliance and
 * access type, so accesses from different blocks to the same range compare equal.
 */
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    
    internal class MemoryAccess : PlainGlobalAccess, IMemoryAccess
    {
        public IFailsafeAddressRange AddressRange { get; }

        public string VariableName
        {
            get
            {
                // Taken from the first usage, which exists because every constructor adds one.
                return Usages.First().Ident.VariableName;
            }
        }

        public MemoryAccess(IFailsafeAddressRange addressRange, AccessType access, IFBlock block, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, int networkDisplayNumber, IFRuntimegroup fRuntimegroup, IIdentWrapper identWrapper)
            : base(access, block, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, networkDisplayNumber, fRuntimegroup, identWrapper)
        {
            this.AddressRange = addressRange;
        }

        public MemoryAccess(IFailsafeAddressRange addressRange, AccessType access, IFBlock block, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, IFNode node)
            : base(access, block, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, node)
        {
            this.AddressRange = addressRange;
        }

        public override bool Equals(object obj)
        {
            // Compares against any IMemoryAccess, not only this class, and block usages play no
            // part.
            var memAccess = obj as IMemoryAccess;
            if (memAccess != null)
            {
                if (memAccess.AddressRange.Equals(this.AddressRange))
                {
                    if (memAccess.IsFCompliantUdt.Equals(this.IsFCompliantUdt))
                    {
                        return memAccess.AccessType.Equals(this.AccessType);
                    }
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Because * binds tighter than ^, this is (range hash * 3) ^ (flag hash * 5) ^ (type
            // hash * 7). For example, range hash 4 and flag true (hash 1) give 12 ^ 5 = 9 before
            // the type term is applied.
            return (this.AddressRange.GetHashCode()) * 3 ^ this.IsFCompliantUdt.GetHashCode() * 5 ^ this.AccessType.GetHashCode() * 7;
        }
    }
}
