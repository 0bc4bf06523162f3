namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attributes of the model objects the functions read and write through <see cref="ModelObjectDataIdExtensions"/>.</summary>
    public static class ModelObjectDataIdFactory
    {
        /// <summary>The number of an MRP instance of an interface (its domain instance object).</summary>
        public static readonly ModelObjectDataId PnInstanceNumber = new ModelObjectDataId(PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, "PnInstanceNumber");

        /// <summary>The MRP role of the interface in the instance.</summary>
        public static readonly ModelObjectDataId PnInstanceMrpRole = new ModelObjectDataId(PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, "PnInstanceMrpRole");

        /// <summary>Whether the diagnostics of the instance's ring are on.</summary>
        public static readonly ModelObjectDataId PnInstanceDiagnostics = new ModelObjectDataId(PersistentExpandoDataAttributeCodes.ExpandoInterfaceName, "PnInstanceDiagnostics");
    }
}
