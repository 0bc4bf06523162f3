using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    #region IClientSpecificCrossRefCallees
    /// <summary>
    /// Interface for system-client-specific crossreference callee search 
    /// </summary>
    [PublicUse]
    public interface IClientSpecificCrossRefCallees
    {
        /// <summary>
        /// Gets the crossreference callees of a given code block.
        /// </summary>
        /// <param name="block">The block for which the callees are queried.</param>
        /// <returns>The list of callee blocks.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Although this is actually a property get, we want to use the method here because we support it's generalization (e.g. in other interfaces). This means that we avoid a mix of methods and properties on the same interface.")]
        IEnumerable<IIECPLObject> GetCallees(IIECPLObject block);
    }
    #endregion
}
