namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Defines constants for modifying the signature and moduleinfo entries with binary patch files
    /// Build with Simatic Manager V5.x.y.z, V13 SP1 - UPD and the corresponding F-Parameter Managers (V5.4, V13(, IxsaLor V15)) 
    /// </summary>
    public static class ModuleinfoParnames
    {

        /// <summary>
        /// Name of the Moduleinfo-Parameter to set the version mode of the F-Parameter-Manager of V5.3 (1) or V5.4 or V13 (0)
        /// </summary>
        public const string FparVersionmode1 = "useFParVersion1";

        /// <summary>
        /// Name of the Moduleinfo-Parameter to set the channel access password for the fail safe Cpu
        /// </summary>
        public const string Cgp = "useChannelPass";
        /// <summary>
        /// Name of the Moduleinfo-Parameter to set the F-BaugruppenID
        /// </summary>
        public const string Idbnr = "idbnr";
        /// <summary>
        /// the bginfo version for all usage of binary patch
        /// </summary>
        public const int BginfoVersion20 = 20;
    }
}
