/*
 * Keeps the ASOM_v11 behaviour and sets Parent to the v12 DataInterface, whose Parent is a new
 * SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class ControllerArea : ASOM_v11.ControllerArea
	{
		public ControllerArea()
		{
			this.Parent = new DataInterface();
		}
	} // end ControllerArea
}
