/*
 * Writes the cyclic-event links of an engineering object into its AS object through a cyclic
 * writer. TransformEStoAS checks its three arguments and gets an ICyclicOBWriter from the simple
 * writer. It then asks Parent, a new OB set in the constructor, for a result and a sequence of
 * OnlineRid values. A failed result is returned unchanged. Otherwise each rid is passed in turn as
 * a uint to SetCyclicEvent.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class CyclicOB : Transformer<OB>
    {
        public CyclicOB()
        {
            Parent = new OB();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            var writer = Guard.ThrowIfArgumentIsNotOfType<ICyclicOBWriter>(simpleWriter, nameof(simpleWriter));

            (IDataAccessResult dataAccessResult, System.Collections.Generic.IEnumerable<OnlineRid> events) eventLinks = Parent.GetEventLinks(esObject, transformator);
            var dataAccessResult = eventLinks.dataAccessResult;
            var events = eventLinks.events;
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            // The loop stops at the first failed write and returns it, and nothing already written
            // is undone here. An empty sequence makes no writes and returns Success.
            foreach (OnlineRid rid in events)
            {
                dataAccessResult = writer.SetCyclicEvent((uint)rid);
                if (dataAccessResult.Failed)
                {
                    return dataAccessResult;
                }
            }

            return DataAccessResult.Success();
        }
    }
}
