/*
 * Transforms a look-ahead OB into its ASOM_v07 form through an ILookAheadOBWriter. The common
 * transformation runs first. Then the OB parent resolves the object's event links, each link is
 * written as a look-ahead event, and the start info type is set last. The first failed result ends
 * the method and is returned.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v07;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class LookAheadOB : Transformer<OB>
    {
        public LookAheadOB()
        {
            Parent = new OB();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            // Throws unless the simple writer also implements ILookAheadOBWriter.
            var lookAheadOBWriter = Guard.ThrowIfArgumentIsNotOfType<ILookAheadOBWriter>(simpleWriter, nameof(simpleWriter));

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if(result.Failed) return result;

            var eventLinksResult = Parent.GetEventLinks(esObject, transformator);
            result = eventLinksResult.Item1;
            var eventLinks = eventLinksResult.Item2;
            // The result is checked only after the tuple is unpacked, and the links are not used
            // on failure.
            if(result.Failed) return result;

            foreach(var rid in eventLinks)
            {
                result = lookAheadOBWriter.SetLookAheadEvent((uint)rid);
                if(result.Failed) return result;
            }

            // This is also reached when there are no event links, so every OB that gets this far
            // has its start info type written.
            return lookAheadOBWriter.SetStartInfoType(0);
        }
    }
}
