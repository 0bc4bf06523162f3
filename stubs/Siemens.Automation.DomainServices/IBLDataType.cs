// Stands in for the host framework's Siemens.Automation.DomainServices interface IBLDataType, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IBLDataType
    {
        string Name { get; }
        /// <summary>The data type's object in the project (a PLC data type); null for an elementary type.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }
        bool IsSystemDefined { get; }
        string DisplayName { get; }
        int Length { get; }
        string DefaultValue { get; }
        long Id { get; }
        string GetVendorDataValue(string key);
        /// <summary>The data type this one stands for (itself where it is no alias).</summary>
        IBLDataType DataType { get; }

        /// <summary>
        /// The ids of the data types that are no elementary type (Id of a structure). The framework keeps them
        /// under Siemens.Automation.DomainServices.TypeId; they stand here, beside the Id they are compared with,
        /// so that no second TypeId beside the object frame's makes the bare name ambiguous in the parts.
        /// </summary>
        public static class TypeId
        {
            /// <summary>The id of the structure data type: no type class of the program (they count from 0) and not long.MinValue, which means no id.</summary>
            public const long Structure = -2;
        }
    }
}
