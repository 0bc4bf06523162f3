namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
    /// <summary>How Ti and To are set ("PnIsoTiToCalcMode"): calculated automatically, or entered by hand (then they are editable).</summary>
    internal enum EnumIsoTiToCalcMode
    {
        TiToCalcModeAutomatic = 1,
        TiToCalcModeManual = 2
    }
}
