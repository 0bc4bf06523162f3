namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Access prefixes of the property adapters of blocks and PLC data types.
    /// </summary>
    internal static class BaseTypeConstants
    {
        public const string BLOCK_ACCESSPREFIX = PropertyAdapterCommon.StandardBlockAccessPrefix;
        public const string PLCDATATYPE_ACCESSPREFIX = PropertyAdapterCommon.StandardUdtAccessPrefix;
    }
}
