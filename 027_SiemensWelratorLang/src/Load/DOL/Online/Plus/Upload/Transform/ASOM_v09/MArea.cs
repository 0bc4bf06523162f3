/*
 * Extends ASOM_v08.MArea with a new ControllerArea as Parent. Transformator registers it under key
 * 2602.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class MArea : ASOM_v08.MArea
	{
		#region Constructors
		public MArea()
		{
			Parent = new ControllerArea();
		}// MArea
		#endregion
	}// class MArea
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
