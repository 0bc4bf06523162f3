using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Transformer class for Transformation Event
	/// </summary>
	internal class TransformationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.TransformationEvent
  {
		/// <summary>
		/// Constructor of Transformation Event
		/// </summary>
		public TransformationEvent()
    {
      // The parent is this version's SWEventDefinition, so the transformation event links into
      // EventDefinition.
      Parent = new SWEventDefinition();
    }
  }
}
