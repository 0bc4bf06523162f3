namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// Internal access to the RLO, ACCU1 and ACCU2 registers during recalculation, in addition to
    /// the stored idents and their values.
    /// </summary>
    internal interface IIdentDebugValueRecalculationContainerInternal : IIdentDebugValueRecalculationContainer
    {
        IIdent GetRLORegisterIdent();

        IIdent GetACCU1RegisterIdent();

        IIdent GetACCU2RegisterIdent();

        /// <summary>
        /// internal methods for set and access the debug values on recalculation
        /// </summary>
        void SetDebugValueForRLORegister(IDebugValue debugValue);

        void SetDebugValueForACCU1Register(IDebugValue debugValue);

        void SetDebugValueForACCU2Register(IDebugValue debugValue);

        /// <summary>
        /// returns the actual debug value for the RLO register, can be returned
        /// null if there is no debug value set
        /// </summary>
        IDebugValue GetDebugValueForRLORegister();

        /// <summary>
        /// Like the RLO getter, this returns null while no value has been set.
        /// </summary>
        IDebugValue GetDebugValueForACCU1Register();

        IDebugValue GetDebugValueForACCU2Register();

        /// <summary>
        /// Resets all three register values together, so no stale register value carries over into
        /// the next recalculation.
        /// </summary>
        void ClearRloAccu1Accu2();

        /// <summary>
        /// Returns the idents whose values are currently stored.
        /// </summary>
        IIdent[] GetStoredIdents();

        /// <summary>
        /// Replaces the stored state; the two arrays are paired by index, so they must have equal
        /// length.
        /// </summary>
        void SetStoredIdentsAndDebugValues(IIdent[] idents, IDebugValue[] debugValues);
    }
}
