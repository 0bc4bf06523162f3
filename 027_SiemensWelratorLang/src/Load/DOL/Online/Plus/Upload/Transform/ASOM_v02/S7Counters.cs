/*
 * S7Counters has no code except a constructor that installs a new TagArray as Parent.
 */
using Siemens.Welrator.Lang.BlockLogic.ES.Items;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class S7Counters : Transformer<TagArray>
    {
        public S7Counters()
        {
            Parent = new TagArray();
        }
    }
}
