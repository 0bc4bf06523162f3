/*
 * Visitor contract for both global context element storages, the plain one and the V15 one; an
 * implementer must handle each overload.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IGlobalContextElementDispatcher<in TIn, out TOut>
    {
        TOut Visit(GlobalContextElementWithMemberAndRestrictionsStorage globalcontextelementwithmemberandrestrictionsstorage, TIn data);
        TOut Visit(GlobalContextElementWithMemberAndRestrictionsV15Storage globalcontextelementwithmemberandrestrictionsv15storage, TIn data);
    }
}
