/*
 * Extends ASOM_v07.ControllerArea with a new DataInterface as Parent. Here that continues to
 * SWObject, so each construction builds both objects.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class ControllerArea : ASOM_v07.ControllerArea
	{
		#region Constructors
		public ControllerArea()
		{
			Parent = new DataInterface();
		}// ControllerArea
		#endregion
	}// class ControllerArea
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
