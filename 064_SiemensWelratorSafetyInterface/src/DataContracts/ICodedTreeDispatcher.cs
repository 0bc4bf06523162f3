/*
 * Visitor over CodedTreeInformationStorage; TIn is contravariant, TOut covariant.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts;

public interface ICodedTreeDispatcher<in TIn, out TOut>
{
    TOut Visit(CodedTreeInformationStorage codedtreeinformationstorage, TIn data);
}
