/*
 * Extends ASOM_v08.OB with a new FunctionalObjectWithDB as Parent. Transformator uses it as the
 * entry for key 2610.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class OB : ASOM_v08.OB
	{
		#region Constructors
		public OB()
		{
			Parent = new FunctionalObjectWithDB();
		}// OB
		#endregion
	}// class OB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
