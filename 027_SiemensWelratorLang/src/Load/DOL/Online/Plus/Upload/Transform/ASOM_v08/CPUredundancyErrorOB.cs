/*
 * Extends ASOM_v07.CPUredundancyErrorOB with a new OB as Parent. Building it also builds that OB's
 * own chain, FunctionalObjectWithDB and onward.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class CPUredundancyErrorOB : ASOM_v07.CPUredundancyErrorOB
	{
		#region Constructors
		public CPUredundancyErrorOB()
		{
			Parent = new OB();
		}// CPUredundancyErrorOB
		#endregion
	}// class CPUredundancyErrorOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
