namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// The machine validation status with which an interface starts the Cytato and SLC sequence of its sync domain,
    /// passed where the sequence takes the flags of the info files to generate: a valid machine runs the whole
    /// sequence, with all files (31, as the sync domain's own ToBeBuild).
    /// </summary>
    internal enum PnMachineValidationStatus : byte
    {
        MachineValidationValid = 31
    }
}
