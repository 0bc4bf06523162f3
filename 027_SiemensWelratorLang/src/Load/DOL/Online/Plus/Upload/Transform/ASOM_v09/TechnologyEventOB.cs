/*
 * Extends ASOM_v08.TechnologyEventOB with a new OB as Parent. Transformator registers it under key
 * 2654.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TechnologyEventOB : ASOM_v08.TechnologyEventOB
	{
		#region Constructors
		public TechnologyEventOB()
		{
			Parent = new OB();
		}// TechnologyEventOB
		#endregion
	}// class TechnologyEventOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
