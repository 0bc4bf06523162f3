/*
 * S7Timers has no code except a constructor that installs a new TagArray as Parent.
 */
using Siemens.Welrator.Lang.BlockLogic.ES.Items;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class S7Timers : Transformer<TagArray>
    {
        public S7Timers()
        {
            Parent = new TagArray();
        }
    }
}
