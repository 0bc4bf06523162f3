/*
 * Visitor contract over the four global context group storages (cut point, call, correction and
 * jump label), with one Visit overload for each kind.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IGlobalContextGroupDispatcher<in TIn, out TOut>
    {
        TOut Visit(GlobalContextCutPointGroupStorage globalcontextcutpointgroupstorage, TIn data);
        TOut Visit(GlobalContextCallContextGroupStorage globalcontextcallcontextgroupstorage, TIn data);
        TOut Visit(GlobalContextCorrectionContextGroupStorage globalcontextcorrectioncontextgroupstorage, TIn data);
        TOut Visit(GlobalContextJumpLabelContextGroupStorage globalcontextjumplabelcontextgroupstorage, TIn data);
    }
}
