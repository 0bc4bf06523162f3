/*
 * Extends ASOM_v08.ProcessEventOB with a new OB as Parent. Transformator registers it under key
 * 2645.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ProcessEventOB : ASOM_v08.ProcessEventOB
	{
		#region Constructors
		public ProcessEventOB()
		{
			Parent = new OB();
		}// ProcessEventOB
		#endregion
	}// class ProcessEventOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
