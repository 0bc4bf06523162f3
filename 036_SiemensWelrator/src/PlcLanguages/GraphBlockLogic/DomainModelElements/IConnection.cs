/*
 * A directed link between two connectables, with the source's output index and the target's input
 * index.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IConnection
    {
        IConnectable From { get; }
        IConnectable To { get; }
        int FromOutIndex { get; }
        int ToInIndex { get; }
    }
}
