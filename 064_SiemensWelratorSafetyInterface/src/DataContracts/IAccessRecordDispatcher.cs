/*
 * Visitor over GlobalContextAccessRecordListStorage; TIn is contravariant, TOut covariant.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts;

public interface IAccessRecordDispatcher<in TIn, out TOut>
{
    TOut Visit(GlobalContextAccessRecordListStorage globalcontextaccessrecordliststorage, TIn data);
}
