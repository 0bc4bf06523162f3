/*
 * Identifies a pin by name and number. Both default to null, and the writer omits whichever is
 * blank.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;


 





 

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate
{
	internal class InternalPinInfo : IFLDInternalPinInfo
	{
		public InternalPinInfo()
		{
		}

		#region IFLDInternalPinInfo components

		public string PinName { get; set; }
		public string PinNumber { get; set; }

		#endregion
	}
}
