/*
 * Gives access to the ident repository through a single getter method.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces
{
    using DOL.Administration.Interfaces;

    internal interface IIdentRepositoryProvider
    {
        IIdentRepository GetIdentRepository();
    }
}
