/*
 * Attribute names for a previous CP's type name, type version, position number, parent and device
 * item type. The class is public but every member is internal, so other assemblies see none of
 * these names.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.WinAC
{
    public static class CpAttributeNames
    {
        internal const string ConfigObjectTypeName = "PreviousCpConfigObjectTypeName";
        internal const string ConfigObjectTypeVersion = "PreviousCpConfigObjectTypeVersion";
        internal const string PositionNumber = "PreviousCpPositionNumber";
        internal const string PreviousParentCot = "PreviousCpParentCot";
        internal const string DeviceItemType = "PreviousCpDeviceItemType";
    }
}
