namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Internal debugging extension to block interface for getting fast access to debug informations in a compact way
    /// (currently only used in debug connector)
    /// </summary>
    public interface IDebugBlockInfoInternal
    {
        /// <summary>
        /// length returns the length of the statement at the given sac.
        /// </summary>
        IExpandedStatement GetStatementPlusLength(long sac, out int length);

        /// <summary>
        /// The Try pattern: false means no supplier is available.
        /// </summary>
        bool TryGetDebugBlockSupplier(out IDebugBlockSupplier debugBlockSupplier);
    }
}
