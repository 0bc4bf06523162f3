/*
 * Writes the synchronous-cycle-event settings of an AS object through its data mapper: each setter
 * passes one named attribute and its typed value to the inherited Write and returns that call's
 * result unchanged.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a SynchronousCycleEvent, over the object's data mapper (its download adapter creates it).
    /// </summary>
    public class SynchronousCycleEventWriter : ASObjectSimpleWriter, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.ISynchronousCycleEventWriter
    {
        public SynchronousCycleEventWriter(IAsDataMapper asObject)
        {
            AsObject = asObject;
        }

        /// <summary>
        /// The attribute name is a literal string, so changing it changes which attribute Write
        /// targets, while renaming the method does not.
        /// </summary>
        public IDataAccessResult SetDataCycleFactor(ushort dataCycleFactor) => Write("DataCycleFactor", dataCycleFactor);

        public IDataAccessResult SetIOsystemNumber(uint ioSystemNumber) => Write("IOsystemNumber", ioSystemNumber);

        public IDataAccessResult SetTCAStart(uint tcaStart) => Write("TCAStart", tcaStart);

        public IDataAccessResult SetTCAValid(uint tcaValid) => Write("TCAValid", tcaValid);

        /// <summary>
        /// The threshold is a byte, so callers must narrow wider values before calling.
        /// </summary>
        public IDataAccessResult SetThreshold(byte threshold) => Write("Threshold", threshold);
    }
}
