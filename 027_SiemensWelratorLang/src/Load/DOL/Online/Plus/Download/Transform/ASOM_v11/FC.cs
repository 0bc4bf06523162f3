/*
 * Derives from ASOM_v10.FC and sets Parent to a new FunctionalObject, which itself builds a Block.
 */
using Siemens.Automation.OMSPlus.Managed;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11
{
    internal class FC : ASOM_v10.FC
    {
        public FC()
        {
            Parent = new FunctionalObject();
        }
    }
}
