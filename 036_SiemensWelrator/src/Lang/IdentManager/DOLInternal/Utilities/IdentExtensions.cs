using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public static class IdentExtensions
    {
        /// <summary>
        /// True when AbsoluteLStack access is used in absolute addressing model
        /// false, when symbolic addressing model is used (Backward compatibility with S5)
        /// </summary>
        public static bool IsAbsoluteLStackAccess(this ISimaticStorage ident)
        {
            // All three conditions are needed: no base access objects, a temp or interface
            // section, and the extended storage type.
            return ident.BaseAccessObjects == null
                   && (ident.Section == Section.TempStorage || ident.Section == Section.ModuleInterface)
                   && ident is ISimaticStorageExtended;
        }

        /// <summary> Get the display string provider for this identifier's manager </summary>
        public static IIdentDisplayStringProvider GetIdentDisplayStringProvider(this IIdent ident) => ((IBaseIdentManagerInternal)ident.IdentManager).IdentDisplayStringProvider;

        /// <summary> Get the display string provider for the identifier manager under consideration </summary>
        public static IIdentDisplayStringProvider GetIdentDisplayStringProvider(this IBaseIdentManager baseIdentManager) => ((IBaseIdentManagerInternal)baseIdentManager).IdentDisplayStringProvider;

        /// <summary> Get the display string provider factory for the identifier manager under consideration </summary>
        public static IIdentDisplayStringProviderFactory GetIdentDisplayStringProviderFactory(this IBaseIdentManager baseIdentManager) => ((IBaseIdentManagerInternal)baseIdentManager).IdentDisplayStringProviderFactory;
    }
}
