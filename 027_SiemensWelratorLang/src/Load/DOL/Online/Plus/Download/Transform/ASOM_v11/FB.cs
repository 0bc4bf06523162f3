/*
 * Derives from ASOM_v10.FB; Parent becomes a new FunctionalObjectWithDB, whose Parent is a
 * FunctionalObject and then a Block.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class FB : ASOM_v10.FB
    {
        public FB()
        {
            Parent = new FunctionalObjectWithDB();
        }
    }
}
