/*
 * Base for recorded global accesses. It holds the access type and a list of block usages that
 * starts with the usage given to the constructor and grows through AddUsages. The two
 * constructors, like the two AddUsages overloads, differ only in whether the usage is built from a
 * node or from a network number, runtime group and ident.
 */
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

    internal abstract class PlainGlobalAccess : IPlainGlobalAccess
    {
        /// <summary>
        /// Never empty: each constructor puts one usage in it, and this class only appends.
        /// </summary>
        private readonly IList<IBlockUsages> m_Usages;

        public AccessType AccessType { get; }

        public virtual bool IsFCompliantUdt
        {
            // Decided by the first usage's ident alone, so usages added later do not change it.
            get { return this.Ident.HasUdt && this.Ident.Udt.IsFailsafeCompliant; }
        }

        private IIdentWrapper Ident
        {
            get { return this.Usages.First().Ident; }
        }

        public IEnumerable<IBlockUsages> Usages
        {
            get { return this.m_Usages; }
        }

        /// <summary>
        /// Each protected constructor chains to the private one to set the access type, then seeds
        /// the list with exactly one usage.
        /// </summary>
        protected PlainGlobalAccess(AccessType accessType, IFBlock block, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, IFNode node) 
            : this(accessType)
        {
            var usage = new BlockUsages(block, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, node);
            this.m_Usages = new List<IBlockUsages>() { usage };
        }

        protected PlainGlobalAccess(AccessType accessType, IFBlock block, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, int networkDisplayNumber, IFRuntimegroup fRuntimegroup, IIdentWrapper identWrapper)
            : this(accessType)
        {
            IBlockUsages usage = new BlockUsages(block, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, networkDisplayNumber, fRuntimegroup, identWrapper);
            this.m_Usages = new List<IBlockUsages>() { usage };
        }

        private PlainGlobalAccess(AccessType accessType)
        {
            this.AccessType = accessType;
        }

        /// <summary>
        /// Appends in call order without checking for duplicates, so the same usage can be added
        /// twice.
        /// </summary>
        public void AddUsages(IFBlock block, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, int networkDisplayNumber, IFRuntimegroup runtimegroupOfUsage, IIdentWrapper identWrapper)
        {
            IBlockUsages usage = new BlockUsages(block, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, networkDisplayNumber, runtimegroupOfUsage, identWrapper);
            this.m_Usages.Add(usage);
        }

        public void AddUsages(IFBlock block, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, IFNode fNode)
        {
            IBlockUsages usage = new BlockUsages(block, usageType, isLibraryParameterWithAllowedStandardReadWrite, isAckOpParameter, fNode);
            this.m_Usages.Add(usage);
        }
    }
}
