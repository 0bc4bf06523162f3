namespace Siemens.Welrator.HwConfig.DataServices.Common.Constants.Methods
{
    /// <summary>
    /// The names of the arguments methods of the hardware configuration take: of the multicast method
    /// "GetSelectedPropertiesForCommonCommand", the names of the properties asked for and the container the
    /// adapters go into.
    /// </summary>
    public static class ArgKeys
    {
        public const string SelectedProperties = "SelectedProperties";

        public const string PropertyContainer = "PropertyContainer";
    }
}
