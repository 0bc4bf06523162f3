using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a CyclicEvent, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class CyclicEventWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01.ICyclicEventWriter
    {
        public CyclicEventWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }

        /// <summary>The cycle time, in seconds.</summary>
        public DACPrivate.IDataAccessResult SetCycleTimeConfig(double cycleTime) => Write("CycleTimeConfig", cycleTime);

        /// <summary>The phase shift, in seconds.</summary>
        public DACPrivate.IDataAccessResult SetPhaseShiftConfig(double phaseShift) => Write("PhaseShiftConfig", phaseShift);

        public DACPrivate.IDataAccessResult SetThreshold(byte threshold) => Write("Threshold", threshold);
    }
}
