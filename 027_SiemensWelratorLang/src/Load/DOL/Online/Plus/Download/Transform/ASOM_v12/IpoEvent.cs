/*
 * Extends the ASOM_v11 IPO event transform for ASOM_v12 by writing a servo core count. After the
 * base transform succeeds, it reads the ES object's IIpoEventData attribute set and writes 2 when
 * DistributeRealTimeCalculation is set, otherwise 1. Every argument is checked first, and the
 * writer must be the ASOM_v12 IIpoEventWriter.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class IpoEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.IpoEvent
    {
        /// <summary>
        /// The Parent is an SWEventDefinition, the same type CyclicEvent uses.
        /// </summary>
        public IpoEvent() : base()
        {
            Parent = new SWEventDefinition();
        }

        internal override IDataAccessResult TransformEStoAS(
          ICoreObject esObject,
          IASObjectSimpleWriter simpleWriter,
          ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            var ipoEventWriter = Guard.ThrowIfArgumentIsNotOfType<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v12.IIpoEventWriter>(simpleWriter, nameof(simpleWriter));
            // A base failure is returned as is, and no core count is written.
            IDataAccessResult transformEStoAs = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (transformEStoAs.Failed)
                return transformEStoAs;
            // A missing IIpoEventData set makes the method fail, even though the base part has
            // already been written.
            if (!(esObject.GetAttributeSet(typeof(IIpoEventData)) is IIpoEventData attributeSet))
                return DataAccessResult.Failure();
            // Example: DistributeRealTimeCalculation true writes 2; false writes 1; no other value
            // is possible.
            return ipoEventWriter.SetIpoServoNumberCores(!attributeSet.DistributeRealTimeCalculation ? (ushort)1 : (ushort)2);
        }
    }
}
