/*
 * Describes an access to a fail-safe periphery address range, with its periphery type and the
 * modules it uses. It builds on PlainGlobalAccess with the library-parameter and acknowledgement
 * flags both fixed to false. Equality and the hash code depend only on the address range.
 */
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

    internal class PeripheryAccess : PlainGlobalAccess, IPeripheryAccess
    {
        public PeripheryAccess(IEnumerable<IFModule> usedModules, IFailsafeAddressRange addressRange, PeripheryType peripheryType, AccessType access, IFBlock block, UsageType usageType, int networkDisplayNumber, IFRuntimegroup runtimegroupOfUsage, IIdentWrapper identWrapper)
            : base(access, block, usageType, false, false, networkDisplayNumber, runtimegroupOfUsage, identWrapper)
        {
            this.AddressRange = addressRange;
            this.PeripheryType = peripheryType;
            this.UsedModules = usedModules;
        }

        public PeripheryAccess(IEnumerable<IFModule> usedModules, IFailsafeAddressRange addressRange, PeripheryType peripheryType, AccessType access, IFBlock block, UsageType usageType, IFNode node)
            : base(access, block, usageType, false, false, node)
        {
            this.AddressRange = addressRange;
            this.PeripheryType = peripheryType;
            this.UsedModules = usedModules;
        }

        public IFailsafeAddressRange AddressRange { get; }
        
        public PeripheryType PeripheryType { get; }

        public IEnumerable<IFModule> UsedModules { get; }

        public string VariableName
        {
            get
            {
                // Reads the first usage, which each constructor adds.
                return this.Usages.First().Ident.VariableName;
            }
        }
        
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a subclass instance never equals a
            // PeripheryAccess. PeripheryType, UsedModules, access type and usages are ignored, so
            // an input and an output over the same range compare equal.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            return this.AddressRange.Equals(((PeripheryAccess)obj).AddressRange);
        }

        public override int GetHashCode()
        {
            // Uses only the range, matching Equals, so equal accesses share a hash code.
            return this.AddressRange.GetHashCode();
        }
    }
}
