/*
 * Extends ASOM_v08.IArea with a new ControllerArea as Parent. Transformator registers it under key
 * 2595.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class IArea : ASOM_v08.IArea
	{
		#region Constructors
		public IArea()
		{
			Parent = new ControllerArea();
		}// IArea
		#endregion
	}// class IArea
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
