/*
 * Extends ASOM_v07.ASObjectSimple and sets Parent to null, overriding the base constructor. Any
 * parent chain that reaches this class ends here.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class ASObjectSimple : ASOM_v07.ASObjectSimple
	{
		#region Constructors
		public ASObjectSimple()
		{
			Parent = null;
		}// ASObjectSimple
		#endregion
	}// class ASObjectSimple
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
