/*
 * Describes one recorded usage of a global access: its block and runtime group, UsageType, network
 * display number, ident and an optional IFNode guarded by HasNode. The two
 * IPlainGlobalAccess.AddUsages overloads take these fields either explicitly or through an IFNode.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface IBlockUsages
    {
        IFBlock UsedInBlock { get; }
        UsageType Usage { get; }
        IFNode Node { get; }
        bool HasNode { get; }
        bool IsLibraryParameterWithAllowedStandardReadWrite { get; }
        bool IsAckOpParameter { get; }
        int NetworkDisplayNumber {get;}
        IFRuntimegroup UsedInRuntimegroup { get; }
        IIdentWrapper Ident { get; }
    }
}
