/*
 * Extends ASOM_v08.UDT with a new DataType as Parent. Transformator registers it under key 3932.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class UDT : ASOM_v08.UDT
	{
		#region Constructors
		public UDT()
		{
			Parent = new DataType();
		}// UDT
		#endregion
	}// class UDT
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
