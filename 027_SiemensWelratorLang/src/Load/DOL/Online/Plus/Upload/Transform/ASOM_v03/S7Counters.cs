/*
 * Unlike its siblings, this derives from the generic Transformer<ControllerArea> and sets a new
 * ControllerArea as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class S7Counters : Transformer<ControllerArea>
	{
        public S7Counters()
        {
            this.Parent = new ControllerArea();
        }
	}
}
