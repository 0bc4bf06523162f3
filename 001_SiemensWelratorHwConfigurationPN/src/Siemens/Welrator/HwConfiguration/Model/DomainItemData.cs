namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attributes of a domain (sync, MRP ... domain) of the hardware model that the functions read.</summary>
    public static class DomainItemData
    {
        /// <summary>The kind of the domain (the PnDomainType attribute value values).</summary>
        public static readonly ModelObjectDataId PnDomainType = new ModelObjectDataId(PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, "PnDomainType");

        /// <summary>Whether the domain is the subnet's default domain of its kind.</summary>
        public static readonly ModelObjectDataId PnIsDefaultDomain = new ModelObjectDataId(PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, "PnIsDefaultDomain");
    }
}
