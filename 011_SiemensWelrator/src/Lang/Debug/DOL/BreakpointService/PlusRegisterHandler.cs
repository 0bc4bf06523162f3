using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Register handler for the Plus: getters return null and all other calls do nothing.
    /// </summary>
    internal class PlusRegisterHandler : IRegisterHandler
    {
        #region IRegisterHandler members

        /// <summary>
        /// Callers get null, not an empty array.
        /// </summary>
        PLDebug.IDebugValue[] IRegisterHandler.GetActualRegisters()
        {
            return null; // The Plus supports no register feature
        }

        void IRegisterHandler.SetRegisters(PLDebug.IDebugValue[] registers)
        {
            // The Plus supports no register feature
        }

        void IRegisterHandler.ActualizeTheRegisters(IHaltAddress actualHaltAddress)
        {
            // The Plus supports no register feature
        }

        PLDebug.IDebugValue IRegisterHandler.GetCollectedRegisterValue(int uid)
        {
            return null; // The Plus supports no register feature
        }

        void IRegisterHandler.CollectRegisterValues(PLDebug.IBreakPoint breakpoint)
        {
            // The Plus supports no register feature
        }

        void IRegisterHandler.ClearCollectedRegisterValues()
        {
            // The Plus supports no register feature
        }

        #endregion
    }
}
