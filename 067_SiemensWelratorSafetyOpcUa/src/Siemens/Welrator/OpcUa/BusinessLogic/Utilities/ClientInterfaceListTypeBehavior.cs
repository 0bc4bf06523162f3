/*
 * Lists how a list type behaves, which ClientInterfaceListTypeBase.Behavior returns; ConsumerList
 * is the only value.
 */
namespace Siemens.Welrator.OpcUa.BusinessLogic.Utilities
{
    public enum ClientInterfaceListTypeBehavior
    {
        ConsumerList
    }
}
