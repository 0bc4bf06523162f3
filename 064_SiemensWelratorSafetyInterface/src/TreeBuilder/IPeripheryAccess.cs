using System.Collections.Generic;
using CompileInterface = Siemens.Welrator.Safety.Interface.CompileInterface;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using KnowHow = Siemens.Welrator.Safety.Interface.KnowHow;
using MAM = Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    // <summary>
    // Represents a Peripheral or External Codeblock Access
    // </summary>
    internal interface IPeripheryAccess : IPlainGlobalAccess
    {
        /// <summary>
        /// Periphery access: address range, direction and the modules that cover this range.
        /// </summary>
        MAM.IFailsafeAddressRange AddressRange { get; }
        PeripheryType PeripheryType { get; }
        IEnumerable<FOM.IFModule> UsedModules { get; }
        string VariableName { get; }
    }

    // <summary>
    // Represents a STANDARD Codeblock Access
    // </summary>
    internal interface IMemoryAccess : IPlainGlobalAccess
    {
        /// <summary>
        /// Access to standard memory, identified by its address range.
        /// </summary>
        MAM.IFailsafeAddressRange AddressRange { get; }
        string VariableName { get; }
    }

    // <summary>
    // Represents a SharedDB Codeblock Access
    // </summary>
    internal interface IBlockAccess : IPlainGlobalAccess
    {
        /// <summary>
        /// Access to one member of a shared data block.
        /// </summary>
        FOM.IFDataMember AccessedMember { get; }
    }
}
