/*
 * Derives from InterceptionUserTag with the read callback type, so a read call's user tag and
 * callback travel together through the inner service.
 */
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
	internal class ReadDataInterceptionUserTag : InterceptionUserTag<MeasurementReadDataCallbackHandler>
	{
		public ReadDataInterceptionUserTag(object originalUserTag, MeasurementReadDataCallbackHandler originalCallback) :
			base(originalUserTag, originalCallback)
		{
		}
	}
}
