/*
 * Extends ASOM_v08.PlcProgramChange with a new ASObjectSimple as Parent. Transformator registers
 * this class under key 8040.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class PlcProgramChange : ASOM_v08.PlcProgramChange
	{
		#region Constructors
		public PlcProgramChange()
		{
			Parent = new ASObjectSimple();
		}// PlcProgramChange
		#endregion
	}// class PlcProgramChange
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
