// Stands in for the OPC UA extension's OpcUa.Itf.Interfaces.Services interface IOpcUaDataTypeIdentityService (outside
// code): tells which structure items the OPC UA export maps to the special OPC UA data types.
using Siemens.Automation.DomainServices.StructureProvider;

namespace OpcUa.Itf.Interfaces.Services
{
    public interface IOpcUaDataTypeIdentityService
    {
        bool IsPotentialComplexType(IStructureItem item, bool strict = false);
        bool IsInvalidComplexType(IStructureItem item, bool strict, bool reportErrors);
        bool IsLocalizedText(IStructureItem item, out uint value, bool ignoreAttributeAndArrayCheck = false);
        bool IsByteString(IStructureItem item, out uint value);
        bool IsGuid(IStructureItem item, out uint value);
        bool IsDynamicArray(IStructureItem item, out uint value);

        /// <summary>The name of the OPC UA data type the item stands for (LocalizedText, ByteString, Guid,
        /// DynamicArray), or null; a code other than 0 where the item can't be told.</summary>
        string GetComplexDataType(IStructureItem item, out uint errorCode);
    }
}
