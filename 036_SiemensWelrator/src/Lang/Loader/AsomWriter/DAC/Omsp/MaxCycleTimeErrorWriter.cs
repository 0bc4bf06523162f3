using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a MaxCycleTimeError, over the object's data mapper (its download adapter creates it).
    /// The time error OB's transformation writes the event's settings through it.
    /// </summary>
    public class MaxCycleTimeErrorWriter : ASObjectSimpleWriter, IMaxCycleTimeErrorWriter
    {
        public MaxCycleTimeErrorWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }

        public IDataAccessResult SetEnableInitial(byte enableInitial) => Write("EnableInitial", enableInitial);

        public IDataAccessResult SetPriority(byte priority) => Write("Priority", priority);

        public IDataAccessResult SetThreshold(byte threshold) => Write("Threshold", threshold);

        public IDataAccessResult SetEventClassNumber(byte eventClassNumber) => Write("EventClassNumber", eventClassNumber);

        public IDataAccessResult SetReactionWithoutOB(Reaction reaction) => Write("ReactionWithoutOB", reaction);

        public IDataAccessResult SetMaxBufferedEvents(byte maxBufferedEvents) => Write("MaxBufferedEvents", maxBufferedEvents);
    }
}
