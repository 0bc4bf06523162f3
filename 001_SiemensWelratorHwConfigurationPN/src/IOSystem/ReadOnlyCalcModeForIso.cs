namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem
{
    /// <summary>
    /// The Ti/To calculation mode ("PnIsoTiToCalcMode") of an isochronous device that makes its Ti and To read-only
    /// for the IO system: an algorithm selects them (mode 3, the automatic minimum of the isochronous property pages).
    /// </summary>
    internal enum ReadOnlyCalcModeForIso : uint
    {
        AlgorithmSelected = 3
    }
}
