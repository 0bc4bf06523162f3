namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The names by which the persistent expando attributes of the hardware model are reached.</summary>
    public static class PersistentExpandoDataAttributeCodes
    {
        /// <summary>The attribute set (interface) that holds them.</summary>
        public static readonly string ExpandoInterfaceName = typeof(IPersistentExpandoData).FullName;
    }
}
