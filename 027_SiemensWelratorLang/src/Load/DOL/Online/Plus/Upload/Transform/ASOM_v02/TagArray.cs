/*
 * Tag array transformer whose constructor installs a new ASObjectSimple as Parent; it declares no
 * other members.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.ES.Items;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class TagArray : Transformer<ASObjectSimple>
    {
        public TagArray()
        {
            Parent = new ASObjectSimple();
        }
    }
}
