/*
 * Extends ASOM_v08.SynchronousCycleOB with a new OB as Parent. Transformator registers this class
 * under key 2653.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class SynchronousCycleOB : ASOM_v08.SynchronousCycleOB
	{
		#region Constructors
		public SynchronousCycleOB()
		{
			Parent = new OB();
		}// SynchronousCycleOB
		#endregion
	}// class SynchronousCycleOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
