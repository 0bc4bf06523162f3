/*
 * Visitor contract for the plain tree storage of global accesses with optional parameters, passing
 * data in and returning a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainTreeDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainTreeGlobalAccessesWithOptionalParamsAndAccessesStorage plaintreeglobalaccesseswithoptionalparamsandaccessesstorage, TIn data);
    }
}
