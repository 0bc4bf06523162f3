/*
 * Extends ASOM_v08.PullPlugEventOB with a new OB as Parent. Transformator registers it under key
 * 2649.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class PullPlugEventOB : ASOM_v08.PullPlugEventOB
	{
		#region Constructors
		public PullPlugEventOB()
		{
			Parent = new OB();
		}// PullPlugEventOB
		#endregion
	}// class PullPlugEventOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
