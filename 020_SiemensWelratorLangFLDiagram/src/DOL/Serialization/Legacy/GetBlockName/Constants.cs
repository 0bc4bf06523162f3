using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName
{
    /// <summary>
    ///     Contains all the constants used in GBN - 'GetBlockName' logic
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        ///     Instruction to be used to replace GBN blocks.
        /// </summary>
        public static string GetBlockName = "GetBlockName";

        /// <summary>
        ///     Name of Output Pin of original GBN
        /// </summary>
        public static string PartPinName = "ret_val";

        /// <summary>
        ///     Name of Output Pin of replacing instruction
        /// </summary>
        public static string InstructionPinName = "Ret_Val";

        /// <summary>
        /// This is the PlcLib GUID that is used to detect the V12 GetBlockName parts.
        /// The version 2 is predcessor of V9 version and therefore it is also used to
        /// detect the old GetBlockName parts.
        /// </summary>
        public static PlcLibElementTypeId GetBlockNameTypeGuid =
            new PlcLibElementTypeId("F4806055-2361-47F3-978F-5F244720EEB4");
    }
}
