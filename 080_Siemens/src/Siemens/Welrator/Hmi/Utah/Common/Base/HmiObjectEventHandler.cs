/*
 * Signature of the handlers through which the manager raises its object events.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void HmiObjectEventHandler(object sender, HmiObjectEventArgs args);
}
