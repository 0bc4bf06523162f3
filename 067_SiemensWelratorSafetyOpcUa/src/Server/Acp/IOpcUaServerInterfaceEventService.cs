/*
 * Declares a server-interface event service interface that has no members.
 */
namespace Siemens.Welrator.Safety.OpcUa.Server.Acp
{
    public interface IOpcUaServerInterfaceEventService
    {
    }
}
