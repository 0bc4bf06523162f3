/*
 * Holds the names of two expandos used by the ident manager's storage code.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage {
    public static class IdentManagerPLInternalConstants {
        public static readonly string XPersistenceCopyExpandoName = "IM_XPersistenceCopy";
        public static readonly string WasInstantiatedFromTypeLib = "IM_TypelibInstantiation";
    }
}
