/*
 * Exposes three type facts under an OPC UA name: CTS name, type name and system-library origin.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    public interface IOpcUaUnifiedTypeData
    {
        string CtsName { get; }

        bool IsDerivedFromSystemLibrary { get; }

        string TypeName { get; }
    }
}
