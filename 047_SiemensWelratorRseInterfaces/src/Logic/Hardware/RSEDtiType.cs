namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    #region DTIType
    public enum RSEDtiType
    {
        /// <summary>
        /// Default and IOSystem are 0 and 1; Device through IntelligentChannel follow as 2 to 6,
        /// and IoDeviceAgent jumps to 11.
        /// </summary>
        Default,
        IOSystem = 1,
        Device,
        Rack,
        Module,
        SubModule,
        IntelligentChannel,
        IoDeviceAgent = 11,
    }
    #endregion
}
