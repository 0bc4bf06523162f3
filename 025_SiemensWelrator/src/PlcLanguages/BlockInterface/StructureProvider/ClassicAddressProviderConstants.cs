namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
    /// <summary>
    /// Constants used in xml elements.
    /// </summary>
    public static class ClassicAddressProviderConstants
    {
        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const string s_OperandRange = "OperandRange";

        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const string s_DBNumber = "DBNumber";

        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const string s_OperandType = "OperandType";

        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const string s_Address = "Address";

        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const string s_BitAddress = "BitAddress";

        /// <summary>
        ///  xml element attribute.
        ///  In combination with DBNumber
        /// </summary>
        public const int OperandRange_DB = 6;

        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const int OperandType_DBX = 5;

        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const int OperandType_DBB = 6;

        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const int OperandType_DBW = 7;

        /// <summary>
        ///  xml element attribute.
        /// </summary>
        public const int OperandType_DBD = 8;
    }
}
