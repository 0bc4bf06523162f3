using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface representing container to store debug values during recalculation for ident references.
    /// </summary>
    [PublicUse]
    public interface IIdentDebugValueRecalculationContainer
    {
        /// <summary>
        /// Gets the number of ident references in the container.
        /// </summary>
        /// <value>The count.</value>
        int Count { get; }

        /// <summary>
        /// Gets the debug job for which the recalculation happens.
        /// </summary>
        /// <value>The debug job.</value>
        IDebugJob DebugJob { get; }

        /// <summary>
        /// Gets the debug value for <paramref name="ident"/>.
        /// </summary>
        /// <param name="ident">The ident to get debug value of.</param>
        /// <returns>The recalculated debug value.</returns>
        IDebugValue GetDebugValue(IIdent ident);

        /// <summary>
        /// Sets the debug value for <paramref name="ident"/>.
        /// </summary>
        /// <param name="ident">The ident to set debug value for.</param>
        /// <param name="debugValue">The debug value.</param>
        void SetDebugValue(IIdent ident, IDebugValue debugValue);

        /// <summary>
        /// Clears this container.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets stored idents and debug values. Array indices must be valid between both containers.
        /// </summary>
        /// <param name="idents">The idents.</param>
        /// <param name="debugValues">The debug values.</param>
        void GetStoredIdentsAndDebugValues(out IIdent[] idents, out IDebugValue[] debugValues);
    }
}
