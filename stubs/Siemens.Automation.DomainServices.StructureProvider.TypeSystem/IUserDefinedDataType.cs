// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IUserDefinedDataType: the data type of a structure item that is a user-defined type (a service its providers hand out).
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IUserDefinedDataType : IDataType
    {
        bool IsUserDefinedType { get; }

        /// <summary>The structure of the user-defined type.</summary>
        IStructureRoot UserDefinedType { get; }
    }
}
