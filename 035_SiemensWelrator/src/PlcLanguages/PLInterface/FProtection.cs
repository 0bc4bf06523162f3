using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Protection levels in the BLOCK_FPROT command.
    /// </summary>
    [PublicUse]
    public enum FProtection
    {
        /// <summary>
        /// None is 0 and is the default.
        /// </summary>
        None, Level1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Disabled = 2,
        Enabled = 3,
    }
}
