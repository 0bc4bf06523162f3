/*
 * Extends ASOM_v08.ProfileEventOB with a new OB as Parent. Transformator registers it under key
 * 2646.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ProfileEventOB : ASOM_v08.ProfileEventOB
	{
		#region Constructors
		public ProfileEventOB()
		{
			Parent = new OB();
		}// ProfileEventOB
		#endregion
	}// class ProfileEventOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
