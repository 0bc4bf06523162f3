using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Tranformer class for Peripheral Access Error OB
	/// </summary>
	internal class PeripheralAccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.PeripheralAccessErrorOB
  {
		/// <summary>
		/// constructor of Peripheral Access Error OB
		/// </summary>
		public PeripheralAccessErrorOB()
    {
      // The parent is this version's OB, the same as for all the other OB transformers here.
      Parent = new OB();
    }
  }
}
