/*
 * Holds constant access-prefix strings for blocks and PLC data types, marked NOI18N as not for
 * translation.
 */
namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    internal static class PropertyAdapterResources
    {
        public const string StandardBlockAccessPrefix = "PlcLanguages.BlockLogic.Block"; // NOI18N
        public const string StandardUDTAccessPrefix = "PlcLanguages.BlockLogic.PLCDatatype"; // NOI18N
    }
}
