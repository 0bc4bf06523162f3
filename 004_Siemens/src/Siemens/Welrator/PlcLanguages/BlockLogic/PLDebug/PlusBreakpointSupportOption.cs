namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Says whether breakpoints are set for a target: only Plus PLCs take them; the STL breakpoint analysis
    /// and the Plus breakpoint service ask here before they run.
    /// </summary>
    public static class PlusBreakpointSupportOption
    {
        public static bool AreBreakpointsEnabled(VELVOTROInfo plc)
        {
            return plc != null && plc.IsPlusPLC;
        }
    }
}
