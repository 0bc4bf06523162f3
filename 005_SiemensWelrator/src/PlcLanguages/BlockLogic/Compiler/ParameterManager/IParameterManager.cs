namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ParameterManager {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface IParameterManager {
        /// <param name="useCache">
        /// True, if the cache should be used. This improves performance.
        /// </param>
        IActualAccessInfo GetActualInfos(IIdent access, bool useCache = true);
    }
}
