/*
 * Extends ASOM_v07.CyclicOB with a new OB as Parent. In this namespace that chains on through
 * FunctionalObjectWithDB and FunctionalObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class CyclicOB : ASOM_v07.CyclicOB
	{
		#region Constructors
		public CyclicOB()
		{
			Parent = new OB();
		}// CyclicOB
		#endregion
	}// class CyclicOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
