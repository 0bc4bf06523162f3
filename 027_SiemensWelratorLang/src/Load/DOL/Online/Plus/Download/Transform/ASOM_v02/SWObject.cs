/*
 * Reuses the ASOM_v01 SWObject transformer for ASOM_v02 with a new ASObjectES as Parent.
 * PlcContentInfo and TypeInstanceMapping build on this class.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class SWObject : ASOM_v01.SWObject
    {
        public SWObject()
        {
            Parent = new ASObjectES();
        }
    }
}
