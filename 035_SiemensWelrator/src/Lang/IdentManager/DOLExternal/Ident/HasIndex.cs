using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Represents qualifier of a PointeableDataPointOperand
    /// </summary>
    [PublicUse]
    public enum HasIndex : short
    {
        /// <summary>
        /// No index
        /// </summary>
        noIndex = 0,

        /// <summary>
        /// Constant index
        /// </summary>
        constIndex = 1,

        /// <summary>
        /// Variable index
        /// </summary>
        varIndex = 2
    }
}
