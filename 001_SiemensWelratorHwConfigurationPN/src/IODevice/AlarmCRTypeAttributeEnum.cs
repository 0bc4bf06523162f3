namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    /// <summary>The type of the alarm CR written into the SDB (the alarm CR data record writes 1: only RTA).</summary>
    internal enum AlarmCRTypeAttributeEnum : ushort
    {
        /// <summary>The fixed alarm CR type: only RTA.</summary>
        Fixed = 1
    }
}
