/*
 * Declares the provider of the two ident-data factories. Both getters take resetCache, and the
 * ident factory additionally needs an ident manager and import options.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Dlc
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    public interface IFactoryForIdentDataEOMProvider
    {
        #region Factories
        IFactoryForIdentDataEOM GetFactoryForIdentData(bool resetCache);

        IFactoryForIdentsEOM GetFactoryForIdents(IIdentManager identManager, SWImportOptions opnsImportOptions, bool resetCache);
        #endregion
    }
}
