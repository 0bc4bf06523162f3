/*
 * Writes a synchronous cycle event's settings after the base event transform: the data cycle
 * factor, the IO system number, the TCA start and valid values, the automatic-minimum flag and the
 * threshold. The writes happen in that order and stop at the first failure, whose result is
 * returned, while earlier values stay written. The threshold comes from a second attribute set,
 * the general OB event data, which is read only after the other writes.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using ISynchronousCycleEventWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.ISynchronousCycleEventWriter;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class SynchronousCycleEvent : ASOM_v02.SynchronousCycleEvent
    {
        /// <summary>
        /// Flag number passed to SetFlag; the value written is the negation of AutomaticMinimum.
        /// </summary>
        private const uint FlagAutomaticMinimum = 2;

        /// <summary>
        /// Initializes a new instance of the SynchronousCycleEvent class.
        /// </summary>
        public SynchronousCycleEvent()
        {
            this.Parent = new SWEventDefinition();
        }

        /// <inherits />
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            var tWriter = Guard.ThrowIfArgumentIsNotOfType<ISynchronousCycleEventWriter>(simpleWriter, nameof(simpleWriter));

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);

            if (result.Failed)
            {
                return result;
            }

            ISynchronousCycleEventData synObAttributeSet = esObject.GetAttributeSet(typeof(ISynchronousCycleEventData)) as ISynchronousCycleEventData;
            // Without the synchronous-cycle attribute set, nothing beyond the base values is
            // written and a generic failure is returned.
            if (synObAttributeSet == null)
            {
                return DataAccessResult.Failure();
            }

            // DataCycleFactor is narrowed to ushort here, so only its low 16 bits are written.
            result = tWriter.SetDataCycleFactor((ushort)synObAttributeSet.DataCycleFactor);

            if (result.Failed)
            {
                return result;
            }

            result = tWriter.SetIOsystemNumber(synObAttributeSet.IOsystemNumber);

            if (result.Failed)
            {
                return result;
            }

            result = tWriter.SetTCAStart(synObAttributeSet.TCA_Start);

            if (result.Failed)
            {
                return result;
            }

            result = tWriter.SetTCAValid(synObAttributeSet.TCA_Valid);

            if (result.Failed)
            {
                return result;
            }

            // The value is inverted: AutomaticMinimum true writes flag 2 as false, and false
            // writes it as true. SetFlag is called through the IASObjectSimpleWriter interface.
            result = ((IASObjectSimpleWriter)tWriter).SetFlag(FlagAutomaticMinimum, !synObAttributeSet.AutomaticMinimum);

            if (result.Failed)
            {
                return result;
            }

            IOrganizationBlockEventDataAttributes obAttributeSet = esObject.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes)) as IOrganizationBlockEventDataAttributes;
            if (obAttributeSet == null)
            {
                return DataAccessResult.Failure();
            }

            // Threshold is narrowed to byte, so 300 would be written as 44; the writer's result is
            // returned.
            return tWriter.SetThreshold((byte)obAttributeSet.Threshold);
        }
    }
}
