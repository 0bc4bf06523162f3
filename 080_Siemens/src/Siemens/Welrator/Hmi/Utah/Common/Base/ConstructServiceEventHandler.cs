/*
 * Signature of the handlers that may build a requested service for a container.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void ConstructServiceEventHandler(object sender, ConstructServiceEventArgs args);
}
