using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for a statement list compiler
    /// </summary>
    /// <remarks>
    /// GroupID is used for statement grouping when compiling a PSL's MC7 code (i.e. on update target).
    /// </remarks>
    [PublicUse]
    public interface IPlusStatementCompiler : IBaseStatementListCompiler
    {
        /// <summary>
        /// Gets and sets the current GroupID
        /// </summary>
        int GroupID { get; set; }

        /// <summary>
        /// Appends a new statement at the end of the list.
        /// </summary>
        /// <returns>The appended statement.</returns>
        IPlusStatement AppendNewStatement();

        /// <summary>
        /// Increment GroupID by one
        /// </summary>
        /// <returns>The new GroupID</returns>
        int IncGroupID();
    }
}
