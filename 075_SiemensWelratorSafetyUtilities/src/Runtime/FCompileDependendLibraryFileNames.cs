namespace Siemens.Welrator.Safety.Utilities.Runtime
{
    /// <summary>
    /// Class with names of the file to load for the supported FCompile library.
    /// </summary>
    /// <remarks>
    /// Defines all used libraries (files) of FCompile.
    /// Each contains differences based on group of device types 
    /// or other constrains (e.g., TIA variant).
    /// </remarks>
    public static class FCompileDependendLibraryFileNames
    {
        /// <summary>
        /// Each constant is the file name loaded for that failsafe library block; renaming one
        /// changes which file is looked up.
        /// </summary>
        public const string F_ESTOP1 = "F_ESTOP1";
        public const string F_TWO_H_EN = "F_TWO_H_EN";
        public const string F_MUT_P = "F_MUT_P";
        public const string F_EV1oo2DI = "F_EV1oo2DI";
        public const string F_FDBACK = "F_FDBACK";
        public const string F_SFDOOR = "F_SFDOOR";
        public const string F_ACK_GL = "F_ACK_GL";
        public const string F_TP = "F_TP";
        public const string F_TON = "F_TON";
        public const string F_TOF = "F_TOF";
        public const string F_CTU = "F_CTU";
        public const string F_CTD = "F_CTD";
        public const string F_CTUD = "F_CTUD";
        public const string F_SCALE = "F_SCALE";
        public const string F_ACK_OP = "F_ACK_OP";
    }
}
