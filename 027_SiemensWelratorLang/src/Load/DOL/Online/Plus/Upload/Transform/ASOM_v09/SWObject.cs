/*
 * Extends ASOM_v08.SWObject with a new ASObjectES as Parent. Several classes in this namespace end
 * their chains here.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class SWObject : ASOM_v08.SWObject
	{
		#region Constructors
		public SWObject()
		{
			Parent = new ASObjectES();
		}// SWObject
		#endregion
	}// class SWObject
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
