/*
 * Derives from InterceptionUserTag with the delete callback type, so a delete call's user tag and
 * callback travel together through the inner service.
 */
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
	internal class DeleteInterceptionUserTag : InterceptionUserTag<MeasurementDeleteCallbackHandler>
	{
		public DeleteInterceptionUserTag(object originalUserTag, MeasurementDeleteCallbackHandler originalCallback) :
			base(originalUserTag, originalCallback)
		{
		}
	}
}
