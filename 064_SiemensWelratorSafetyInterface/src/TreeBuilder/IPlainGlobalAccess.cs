/*
 * Declares how a code block's global accesses are read and recorded. IPlainGlobalAccesses groups
 * them into periphery, standard memory and block accesses, and each access is an
 * IPlainGlobalAccess that carries its AccessType and a list of IBlockUsages.
 * IPlainGlobalAccessesVisitorData adds the write side used while the accesses are collected, and
 * UsageType tags each usage with a set of combinable flags.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    // <summary>
    // Contains all Global-Accessed Information (Outputs, Inputs and SharedDBs) of this Codeblock and all his Callees.
    // To Identify a List of globals is TIAV13-Specific
    // </summary>
    internal interface IPlainGlobalAccesses
    {
        IEnumerable<IPeripheryAccess> PeripheryAccesses { get; }
        IEnumerable<IMemoryAccess> StandardMemoryAccesses { get; }
        IEnumerable<IBlockAccess> BlockAccesses { get; }
        IFCodeBlock FBlock { get; }

        /// <summary>
        /// Keyed by IFailsafeAddressStorage, with IAccessTypeStorage values;
        /// GetInputOutputAccessTypes returns the same dictionary type through a call.
        /// </summary>
        IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> StoredInputOutputAccessTypes { get; }
        IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> GetInputOutputAccessTypes();

        IEnumerable<IFCommunication> UsedFCommunications { get; }
    }

    /// <summary>
    /// One global access; its usages are added through AddUsages, which takes either the network
    /// number, runtime group and ident directly or an IFNode.
    /// </summary>
    internal interface IPlainGlobalAccess
    {
        AccessType AccessType { get; }
        bool IsFCompliantUdt { get; }
        IEnumerable<IBlockUsages> Usages { get; }
        void AddUsages(IFBlock block, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, int networkDisplayNumber, IFRuntimegroup runtimegroupOfUsage, IIdentWrapper identWrapper);
        void AddUsages(IFBlock block, UsageType usageType, bool isLibraryParameterWithAllowedStandardReadWrite, bool isAckOpParameter, IFNode fNode);
    }

    /// <summary>
    /// ReadWrite is its own bit (32), not Read | Write: a usage with both Read and Write set has
    /// the value 3, and HasFlag(UsageType.ReadWrite) on it is false. HasFlag(UsageType.Unknown) is
    /// true for every value, because Unknown is 0.
    /// </summary>
    [Flags]
    public enum UsageType
    {
        Unknown = 0,
        Read = 1,
        Write = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Direct = 4,
        Indirect = 8,
        None = 16,
        ReadWrite = 32,
        WriteDeclaredOutput = 64,
        WriteInput = 128,
        WriteOutput = 256,
    }

    /// <summary>
    /// Write side of the access collection. Each kind of Add method has a node-based form and a
    /// form that takes explicit usage details, matching the two AddUsages overloads.
    /// </summary>
    internal interface IPlainGlobalAccessesVisitorData : IPlainGlobalAccesses
    {
        /// <summary>
        /// Takes UsedFModule entries, while the detailed overload takes IFModule values together
        /// with an address range.
        /// </summary>
        void AddPeripheryAccess(IEnumerable<UsedFModule> usedFModules, IFNode node, PeripheryType peripheryType);
        void AddStandardMemoryAccess(IFNode node);
        void AddBlockAccess(
            IIdentWrapper ident, 
            IFDataMember accessedMember, 
            AccessType access, 
            IFNode node,
            UsageType usageType);
        void AddBlockAccess(
            IFDataMember accessedMember,
            AccessType access,
            UsageType usageType,
            bool isLibraryParameterWithAllowedStandardReadWrite,
            bool isAckOpParameter,
            int networkDisplayNumber,
            IFRuntimegroup runtimegroupIdOfUsage,
            IIdentWrapper identWrapper);
        void AddStandardMemoryAccess(
            IFailsafeAddressRange addressRange, 
            AccessType access, 
            UsageType usageType, 
            bool isLibraryParameterWithAllowedStandardReadWrite, 
            bool isAckOpParameter, 
            int networkDisplayNumber, 
            IFRuntimegroup runtimegroupIdOfUsage,
            IIdentWrapper identWrapper);
        /// <summary>
        /// Unlike the detailed block and memory overloads, this one takes no AccessType and no
        /// library-parameter or AckOp flags.
        /// </summary>
        void AddPeripheryAccess(
            IEnumerable<IFModule> usedFModules, 
            IFailsafeAddressRange addressRange, 
            PeripheryType peripheryType, 
            UsageType usageType, 
            int networkDisplayNumber, 
            IFRuntimegroup runtimegroupIdOfUsage,
            IIdentWrapper identWrapper);
    }
}
