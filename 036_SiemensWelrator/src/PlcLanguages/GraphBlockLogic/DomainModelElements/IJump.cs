/*
 * A jump from one connectable to another, with an external flag.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IJump
    {
        IConnectable From { get; }
        IConnectable To { get; }
        bool IsExternalJump { get; }
    }
}
