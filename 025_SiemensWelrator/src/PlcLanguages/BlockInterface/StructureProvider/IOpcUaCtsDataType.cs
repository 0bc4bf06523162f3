/*
 * Adds one extra string name on top of the CTS data type interface.
 */
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
    internal interface IOpcUaCtsDataType : ICtsDataType
    {
        string RealName { get; }
    }
}
