/*
 * Local attribute names. Every value is identical to its constant name, so a text search for
 * either finds both the constant and any literal use of the attribute.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    internal static class LocalAttributeNames
    {
        internal const string NodeName = "NodeName";

        /// <summary>
        /// Same string as IpiExportConstants.c_SubtypeSubstitute, so both constants name one
        /// attribute.
        /// </summary>
        internal const string SubtypeSubstitute = "SubtypeSubstitute";

        internal const string AddressScope = "AddressScope";

        internal const string LocalIdentifierCrcVersion = "LocalIdentifierCrcVersion";

        internal const string AddressTarget = "AddressTarget";

        internal const string ShortName = "ShortName";

        internal const string ModifiedTime = "ModifiedTime";

        internal const string ProxySource = "ProxySource";

        internal const string ProxyComment = "ProxyComment";

        internal const string GeneratedOn = "GeneratedOn";

        internal const string EnablePutGetConnections = "EnablePutGetConnections";

        internal const string RackPositionNumber = "RackPositionNumber";

        internal const string CatalogComment = "CatalogComment";

        internal const string SubmodulePositionNumber = "SubmodulePositionNumber";

        internal const string SubnetName = "SubnetName";

        internal const string UseIPProtocol = "UseIPProtocol";

        internal const string DPMasterModeSubstitute = "DPMasterModeSubstitute";

        internal const string IPITargetType = "IPITargetType";

        internal const string EnableAlarmTextsTransmission = "EnableAlarmTextsTransmission";

        internal const string DeviceItemTypeSubstitute = "DeviceItemTypeSubstitute";
    }
}
