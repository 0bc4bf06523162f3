/*
 * Transforms a look-ahead event object into its ASOM_v07 form. After the shared
 * SWEventDefinition-based transformation succeeds, it reads the object's ILookAheadEventData
 * attribute set and writes the maximum cycle load through an ILookAheadEventWriter. Each step
 * stops at the first failed result, which is returned as is.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v07;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class LookAheadEvent : Transformer<SWEventDefinition>
    {
        public LookAheadEvent()
        {
            Parent = new SWEventDefinition();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            // The simple writer must also implement ILookAheadEventWriter, or the guard throws
            // before anything is written.
            var lookAheadEventWriter = Guard.ThrowIfArgumentIsNotOfType<ILookAheadEventWriter>(simpleWriter, nameof(simpleWriter));

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if(result.Failed) return result;

            var lookAheadEventData = esObject.GetAttributeSet(typeof(ILookAheadEventData)) as ILookAheadEventData;
            // An object without look-ahead data yields a plain failure, not an exception.
            if(null == lookAheadEventData) return DataAccessResult.Failure();
            return lookAheadEventWriter.SetCalculationLoad((UInt16)lookAheadEventData.MaximumCycleLoad);
        }
    }
}
