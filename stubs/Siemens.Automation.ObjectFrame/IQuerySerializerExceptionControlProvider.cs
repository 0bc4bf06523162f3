// Stand-in for the host framework: Siemens.Automation.ObjectFrame interface IQuerySerializerExceptionControlProvider, a
// core context that runs a query over the whole context without raising the exception of the query serializer for
// objects it can't read (those are left out).
using Siemens.Automation.ObjectFrame.Filter;

namespace Siemens.Automation.ObjectFrame
{
    public interface IQuerySerializerExceptionControlProvider
    {
        ICoreObjectCollection GetCoreObjectCollectionWithoutQuerySerializerException(IQueryExpression query, CollectionFlag flags);
    }
}
