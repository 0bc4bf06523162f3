/*
 * Visitor over CompilerBlockVersionInformationStorage, taking TIn data and returning TOut.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts;

public interface ICompilerBlockVersionDispatcher<in TIn, out TOut>
{
    TOut Visit(CompilerBlockVersionInformationStorage compilerblockversioninformationstorage, TIn data);
}
