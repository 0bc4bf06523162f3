/*
 * Extends ASOM_v08.FB with a new FunctionalObjectWithDB as Parent. Transformator registers an FB
 * under key 2578.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class FB : ASOM_v08.FB
	{
		#region Constructors
		public FB()
		{
			Parent = new FunctionalObjectWithDB();
		}// FB
		#endregion
	}// class FB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
