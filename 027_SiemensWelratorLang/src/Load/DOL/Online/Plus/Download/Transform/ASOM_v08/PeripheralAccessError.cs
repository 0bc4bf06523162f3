using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Peripheral Access Error Event
	/// </summary>
	internal class PeripheralAccessError  : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.PeripheralAccessError
		
	{
		/// <summary>
		/// Constructor of Peripheral Access Error Event
		/// </summary>
		public PeripheralAccessError()
    {
      // The parent is this version's SWEventDefinition. Using the inherited one would keep the
      // chain of the previous version.
      Parent = new SWEventDefinition();
    }
  }
}
