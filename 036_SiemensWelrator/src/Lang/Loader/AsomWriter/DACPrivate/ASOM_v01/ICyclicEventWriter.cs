namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The CyclicEventWriter of the AS object model (version 1), as its users name it.
    /// </summary>
    public interface ICyclicEventWriter : IASObjectSimpleWriter
    {
        /// <summary>The cycle time, in seconds.</summary>
        IDataAccessResult SetCycleTimeConfig(double cycleTime);

        /// <summary>The phase shift, in seconds.</summary>
        IDataAccessResult SetPhaseShiftConfig(double phaseShift);

        IDataAccessResult SetThreshold(byte threshold);
    }
}
