/*
 * Signature of the handlers told that a container's service changed.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void ServiceChangedEventHandler(object sender, ServiceChangedEventArgs args);
}
