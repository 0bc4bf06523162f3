/*
 * Extends ASOM_v08.StartupOB with a new OB as Parent. Transformator registers it under key 2651.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class StartupOB : ASOM_v08.StartupOB
	{
		#region Constructors
		public StartupOB()
		{
			Parent = new OB();
		}// StartupOB
		#endregion
	}// class StartupOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
