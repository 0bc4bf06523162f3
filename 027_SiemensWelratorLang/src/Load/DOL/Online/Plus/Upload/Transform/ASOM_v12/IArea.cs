/*
 * Keeps the ASOM_v11 behaviour and sets Parent to the v12 ControllerArea, as MArea does.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class IArea : ASOM_v11.IArea
	{
		public IArea()
		{
			this.Parent = new ControllerArea();
		}
	} // end IArea
}
