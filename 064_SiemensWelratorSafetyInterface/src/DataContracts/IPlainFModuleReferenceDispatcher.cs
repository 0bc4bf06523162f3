/*
 * Visitor contract for plain F-module reference information storage, passing data in and returning
 * a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainFModuleReferenceDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainFModuleReferenceInformationStorage plainfmodulereferenceinformationstorage, TIn data);
    }
}
