namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Motion technology capabilities; each flag enables one technology object version.
    /// </summary>
    public interface IMDDPlusServiceTechBMC : IMDDServiceTechBMC
    {
        //As Long as logical addresses can't be assigned unequivocally to a single UAD (e.g. combined modules), we have to prevent this feature for some cpus
        bool TO_Axis_PTO_V1 { get; }

        /// <summary>
        /// V2 is a separate flag from V1, so a CPU can support one version without the other.
        /// </summary>
        bool TO_Axis_PTO_V2 { get; }
        bool TO_CommandTable_PTO_V2 { get; }
    }
}
