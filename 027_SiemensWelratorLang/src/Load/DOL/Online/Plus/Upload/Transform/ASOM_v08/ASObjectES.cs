/*
 * Extends ASOM_v07.ASObjectES with a new ASObjectSimple as Parent. In this namespace
 * ASObjectSimple sets a null Parent, so the chain stops one step later.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class ASObjectES : ASOM_v07.ASObjectES
	{
		#region Constructors
		public ASObjectES()
		{
			Parent = new ASObjectSimple();
		}// ASObjectES
		#endregion
	}// class ASObjectES
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
