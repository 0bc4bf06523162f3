/*
 * A net element flagged as either a pre- or a post-operation, with an index.
 */
namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IPermanentOperationToCheck : INetElementToCheck
    {
        bool IsPreOperation { get; }
        int Index { get; }
    }
}
