using Siemens.Welrator.Lang.BlockHandling.DOLExternal.CallHierarchy;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface to obtain debug information within scope of a compile unit.
    /// </summary>
    [PublicUse]
    public interface IDebugUnitSupplier
    {
        /// <summary>
        /// Gets a value indicating whether there is a compile unit attached.
        /// </summary>
        /// <value><c>true</c> if this instance is attached to compile unit; otherwise, <c>false</c>.</value>
        bool IsAttachedToCompileUnit { get; }

        /// <summary>
        /// Allows the keep data basis alive as long as needed by the formatter e.g. for server data access
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        void AttachCompileUnit(ICompileUnit compileUnit);

        /// <summary>
        /// detach data basis is not required anymore
        /// </summary>
        void DetachCompileUnit();

        /// <summary>
        /// Invoked with outdated debug information supplier  as behave call
        /// </summary>
        /// <param name="debugJob">A debug job holding information which you may clean.</param>
        void CleanUp(IDebugJob debugJob);

        /// <summary>
        /// Allows to calculate valid step address codes for the language elements
        /// This is valid for the called block instance or function
        /// </summary>
        /// <param name="identDebugValueRecalculationContainer">The ident debug value recalculation container.</param>
        void Recalculate(IIdentDebugValueRecalculationContainer identDebugValueRecalculationContainer);

        /// <summary>
        /// Gets the SAC for the language element with a given UId.
        /// </summary>
        /// <param name="UId">The UId.</param>
        /// <returns>The SAC of the language element.</returns>
        long GetSAC(int UId);

        /// <summary>
        /// Gets the SAC for the call trigger of a function call or function block call with UId UId.
        /// </summary>
        /// <param name="UId">UId of language element referring the call.</param>
        /// <returns>SAC of call trigger.</returns>
        long GetSACForCallPathTrigger(int UId);
    }
}
