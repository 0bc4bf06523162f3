/*
 * Writes the retentive memory size of the timer address range for the S7 timers controller area.
 * The tag service of the load context looks the size up for the offline target; the core object
 * passed in is not read.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Automation.DomainServices;
using IS7TimersWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IS7TimersWriter;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class S7Timers : Transformer<ControllerArea>
    {
        /// <summary>
        /// Initializes a new instance of the S7Timers class.
        /// </summary>
        public S7Timers()
        {
            this.Parent = new ControllerArea("S7Timers");
        }

        /// <inherits />
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            var tWriter = Guard.ThrowIfArgumentIsNotOfType<IS7TimersWriter>(simpleWriter, nameof(simpleWriter));

            // The size is narrowed to ushort; in an unchecked context a value of 65536 would be
            // written as 0.
            ushort s7TimersRetainMemSize = (ushort)transformator.TagService.GetRetainMemorySize(transformator.OfflineTarget, SimaticAddressRange.Timer);
            IDataAccessResult result = tWriter.SetRemanence(s7TimersRetainMemSize);

            // The writer's failure passes straight through; otherwise a fresh success result is
            // returned.
            if (result.Failed)
            {
                return result;
            }

            return DataAccessResult.Success();
        }
    }
}
