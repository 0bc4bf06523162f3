/*
 * Extends ASOM_v08.S7Timers with a new ControllerArea as Parent. Transformator registers it under
 * key 2627.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class S7Timers : ASOM_v08.S7Timers
	{
		#region Constructors
		public S7Timers()
		{
			Parent = new ControllerArea();
		}// S7Timers
		#endregion
	}// class S7Timers
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
