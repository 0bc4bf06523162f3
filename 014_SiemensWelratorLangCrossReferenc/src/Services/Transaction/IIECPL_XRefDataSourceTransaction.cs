/*
 * Contract with one parameterless, void call for getting a data-source transaction.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services.Transaction
{
    internal interface IIECPL_XRefDataSourceTransaction
    {
        void GetTransaction();
    }
}
