namespace Siemens.Welrator.HwConfiguration.PNFunctions._MetaData
{
    /// <summary>
    /// Ids of the functions' property-page menus that a message's detail information opens.
    /// </summary>
    internal static class Menus
    {
        internal const string PNPortInterconnectionMenu = "PNPortInterconnectionMenu";

        internal const string PNPortOptionsMenu = "PNPortOptionsMenu";
    }
}
