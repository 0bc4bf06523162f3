/*
 * Anything that connections and jumps can link, identified by a short id.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IConnectable
    {
        string ShortId { get; }
    }
}
