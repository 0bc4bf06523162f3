/*
 * Combines event production and client management, bound to one declaration.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.EventHandling
{
    internal interface IEventBroker : IEventProducer, IEventBrokerClient
    {
        IDeclaration Declaration { get; }
    }
}
