/*
 * Writes an OB's update-event links through the AS writer. TransformEStoAS checks its three
 * arguments and requires the writer to implement IUpdateEventOBWriter. It asks the Parent OB for
 * the event links and writes each link as a uint. The first failed result, whether from the lookup
 * or from a write, is returned at once; otherwise the call reports success.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Types.DOLExternal.SwifDotNet;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    /// <summary>
    /// Transformer for <see cref="OB"/>.
    /// </summary>
    internal class UpdateEventOB : Transformer<OB>
    {
        public UpdateEventOB()
        {
            // This OB instance is created once per transformer and serves only to look up event
            // links.
            Parent = new OB();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            var uoeWriter = Guard.ThrowIfArgumentIsNotOfType<IUpdateEventOBWriter>(simpleWriter, nameof(simpleWriter));
            var (result, pus) = Parent.GetEventLinks(esObject, transformator);
            if (result.Failed)
            {
                return result;
            }

            // Writing stops at the first failed link, so later links are not written. An empty
            // link list writes nothing and still returns success.
            foreach (OnlineRid eus in pus)
            {
                result = uoeWriter.SetUpdateEvent((uint)eus);
                if (result.Failed)
                {
                    return result;
                }
            }

            return DataAccessResult.Success();
        }
    }
}
