namespace Siemens.Welrator.Safety.OpcUa.Base.UI.Resources
{
    /// <summary>
    /// The safety OPC UA tree icons, looked up in the part's resources by name (as ProviderList in
    /// Client.ProviderListType.Resources); null where the resources hold no such icon.
    /// </summary>
    internal class ProviderResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Siemens.Welrator.Safety.OpcUa.Base.UI.Resources.ProviderResources", typeof(ProviderResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Icon ICO_PE_OPC_UA_Method_Safety => ResourceManager.GetObject("ICO_PE_OPC_UA_Method_Safety") as global::System.Drawing.Icon;
    }
}
