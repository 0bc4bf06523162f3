/*
 * Derives from the generic Transformer<ControllerArea> rather than a v02 class and sets a new
 * ControllerArea as parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class S7Timers : Transformer<ControllerArea>
	{
        public S7Timers()
        {
            this.Parent = new ControllerArea();
        }
		
	}
}
