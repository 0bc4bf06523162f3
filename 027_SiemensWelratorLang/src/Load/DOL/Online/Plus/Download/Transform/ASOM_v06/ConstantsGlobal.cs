/*
 * Keeps the ASOM_v05 ConstantsGlobal transform and only sets Parent to a new SWObject in the
 * constructor, overriding any Parent the base assigned.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
    internal class ConstantsGlobal : ASOM_v05.ConstantsGlobal
    {
        public ConstantsGlobal()
        {
            Parent = new SWObject();
        }
    }
}
