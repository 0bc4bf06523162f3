namespace Siemens.Welrator.HwConfiguration.Isochron.ParameterChangedNotifications
{
    /// <summary>
    /// The bus parameter whose change is announced to the isochronous mode of a CPU
    /// (see IsochronUtility.BusParameterChanged).
    /// </summary>
    public enum IsochronParameter
    {
        /// <summary>The bus cycle (send clock) of an IO system changed.</summary>
        BusCycle = 1,

        /// <summary>The bus (IO system) number of a CPU based on the ASOM runtime changed.</summary>
        AsomBusNumber = 2
    }
}
