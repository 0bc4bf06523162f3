/*
 * Extends ASOM_v07.IOredundancyErrorOB with a new OB as Parent. Constructing it builds the OB's
 * FunctionalObjectWithDB chain as well.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class IOredundancyErrorOB : ASOM_v07.IOredundancyErrorOB
	{
		#region Constructors
		public IOredundancyErrorOB()
		{
			Parent = new OB();
		}// IOredundancyErrorOB
		#endregion
	}// class IOredundancyErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
