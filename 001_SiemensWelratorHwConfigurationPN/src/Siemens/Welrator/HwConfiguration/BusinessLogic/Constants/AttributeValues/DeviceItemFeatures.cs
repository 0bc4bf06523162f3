namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Device Item Features attribute.</summary>
    public enum DeviceItemFeatures
    {
        ESObjectOnly = 0,
        EsObjectOnly = 1,
        IsPartOfRedundancy = 2,
        IsRedundancyCPU = 3,
        /// <summary>No feature set.</summary>
        None = 0,
        /// <summary>The device item belongs to a redundant (R/H) system.</summary>
        RedundantSystem = 4,
        /// <summary>The module can run fail-safe (F) programs or signals.</summary>
        IsFailsafeCapable = 8,
        /// <summary>The device item has the integrated security functions (certificates, secure communication).</summary>
        IsSecurityCapable = 16
    }
}
