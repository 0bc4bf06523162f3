/*
 * Extends ASOM_v08.S7Counters with a new ControllerArea as Parent. Transformator registers it
 * under key 2625.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class S7Counters : ASOM_v08.S7Counters
	{
		#region Constructors
		public S7Counters()
		{
			Parent = new ControllerArea();
		}// S7Counters
		#endregion
	}// class S7Counters
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
