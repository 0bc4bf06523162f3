/*
 * Writes the retentive memory size of the counter address range for the S7 counters controller
 * area. The size comes from the load context's tag service for the offline target; the core object
 * passed in is not read.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Automation.DomainServices;
using IS7CountersWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IS7CountersWriter;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class S7Counters : Transformer<ControllerArea>
    {
        /// <summary>
        /// Initializes a new instance of the S7Counters class.
        /// </summary>
        public S7Counters()
        {
            this.Parent = new ControllerArea("S7Counters");
        }

        /// <inherits />
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            var tWriter = Guard.ThrowIfArgumentIsNotOfType<IS7CountersWriter>(simpleWriter, nameof(simpleWriter));

            // In an unchecked context the cast keeps only the low 16 bits, so 70000 would be
            // written as 4464.
            ushort s7CountersRetainMemSize = (ushort)transformator.TagService.GetRetainMemorySize(transformator.OfflineTarget, SimaticAddressRange.Counter);
            IDataAccessResult result = tWriter.SetRemanence(s7CountersRetainMemSize);

            // A failed write is returned unchanged; on success a new success result replaces the
            // writer's result.
            if (result.Failed)
            {
                return result;
            }

            return DataAccessResult.Success();
        }
    }
}
