using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Represents the interface kind of an OB.
    /// </summary>
    [PublicUse]
    public enum OBInterfaceKind
    {
        /// <summary>
        ///     undefined
        /// </summary>
        Undef,

        /// <summary>
        /// Improved kind.
        /// </summary>
        Improved,
        
        /// <summary>
        /// None.
        /// </summary>
        None,
        
        /// <summary>
        /// Classic kind.
        /// </summary>
        Classic,

        /// <summary>
        ///     Not available for interface kind in versions with them.
        /// </summary>
        NotAvailable,
        OBInterfaceKindNone,
        OBInterfaceKindOptimized,
        OBInterfaceKindStandard,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DiagnosticRepair_Secondary = 8,
        Undefined = 9,
        NoInterface = 10,
    }
}
