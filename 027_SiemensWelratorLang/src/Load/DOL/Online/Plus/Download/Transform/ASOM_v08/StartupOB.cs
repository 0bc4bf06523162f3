using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Startup Up OB
	/// </summary>
	internal class StartupOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.StartupOB
  {
		/// <summary>
		/// constructor for Startup OB
		/// </summary>
		public StartupOB()
    {
      // The parent is this version's OB, so the startup block sits under FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
