/*
 * Extends ASOM_v08.PeripheralAccessErrorOB with a new OB as Parent. Transformator registers it
 * under key 2644 in its lookup table.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class PeripheralAccessErrorOB : ASOM_v08.PeripheralAccessErrorOB
	{
		#region Constructors
		public PeripheralAccessErrorOB()
		{
			Parent = new OB();
		}// PeripheralAccessErrorOB
		#endregion
	}// class PeripheralAccessErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
