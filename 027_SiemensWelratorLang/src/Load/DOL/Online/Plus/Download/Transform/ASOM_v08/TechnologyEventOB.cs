using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Technology Event OB
	/// </summary>
	internal class TechnologyEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.TechnologyEventOB
	{
		/// <summary>
		/// Constructor for Technology Event OB
		/// </summary>
		public TechnologyEventOB()
    {
      // The parent is this version's OB, so the technology event block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
