using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Tranformer for Syncronous Cycle Event
	/// </summary>
	internal class SynchronousCycleEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.SynchronousCycleEvent
  {
		/// <summary>
		/// Constructor for Syncronous Cycle Event
		/// </summary>
		public SynchronousCycleEvent()
    {
      // The parent is this version's SWEventDefinition, so the synchronous cycle event links into
      // EventDefinition.
      Parent = new SWEventDefinition();
    }
  }
}
