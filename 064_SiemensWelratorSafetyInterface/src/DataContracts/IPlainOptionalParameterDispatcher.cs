/*
 * Visitor contract for plain optional parameter information storage, passing data in and returning
 * a result.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IPlainOptionalParameterDispatcher<in TIn, out TOut>
    {
        TOut Visit(PlainOptionalParameterInformationStorage plainoptionalparameterinformationstorage, TIn data);
    }
}
