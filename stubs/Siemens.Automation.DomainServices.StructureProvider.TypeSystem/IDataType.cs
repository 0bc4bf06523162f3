// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IDataType, as the PLC languages name it: the data type of a structure item (array, structure, string ... data types are read through their own interfaces).
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IDataType
    {
        /// <summary>The size of a value of the type in bits.</summary>
        int BitLength { get; }

        IStringDataType String { get; }

        bool IsArray { get; }
        bool IsElementary { get; }
        bool IsString { get; }
        bool IsStruct { get; }
        bool HasCtsDataType { get; }
        IArrayDataType Array { get; }
        IStructDataType Struct { get; }
        ICtsDataType CtsDataType { get; }
    }
}
