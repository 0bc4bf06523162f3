namespace Siemens.Welrator.HwConfiguration.PNFunctions._MetaData
{
    /// <summary>
    /// The edit modes an edit action names (where its property views show).
    /// </summary>
    internal static class EditModes
    {
        internal const string EmbeddedPropertyPage = "EmbeddedPropertyPage";

        internal const string PropertyPage = "PropertyPage";
    }
}
