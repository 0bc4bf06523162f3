using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    /// <summary>
    /// Defines context types for IdentManagers.
    /// </summary>
    [PublicUse]
    public enum IdentManagerContextType
    {
        /// <summary>
        /// Not defined.
        /// </summary>
        Undef = 0,

        /// <summary>
        /// ident manager context type for block.
        /// </summary>
        Block = 1,

        /// <summary>
        /// ident manager context type for vat.
        /// </summary>
        VAT = 2,

        /// <summary>
        /// ident manager context type for target.
        /// </summary>
        Target = 3,

        /// <summary>
        /// ident manager context type for supervision container.
        /// </summary>
        SupervisionContainer = 4,

        /// <summary>
        /// ident manager context type for trace container.
        /// </summary>
        Trace = 5,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Default = 6,
        Undefined = 7,
        CommandOfDomainService = 8,
        // As the S7-1500 trace (076) names them (aliases, or values after the highest).
        IEC = 9,
    }
}
