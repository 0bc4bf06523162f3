// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed enum TypeInfoStructureType, as the PLC languages
// name it: what kind of structure a type information describes.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum TypeInfoStructureType
    {
        OpenTypeInfo,
        UserDB,
    }
}
