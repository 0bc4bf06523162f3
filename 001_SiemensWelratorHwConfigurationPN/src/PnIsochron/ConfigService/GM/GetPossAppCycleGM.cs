using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GM
{
    #region Classes

    /// <summary>
    /// This class represents the logic of generic method GetPossAppCycle.
    /// It implements the IIecplGenericMethod interface to provide execution of generic method
    /// GetPossAppCycle.
    /// </summary>
    internal class GetPossAppCycleGM : IIecplGenericMethod
    {
        #region Methods

        #region Public-Section

        /// <summary>
        /// Executes the generic method GetPossAppCycle.
        /// This gets a list of all possible OB61 application cycles of the given IO-System of CPU type IM-S
        /// and IM-SE.
        /// </summary>
        /// <param name="ioSystem">
        /// The IOSystem which supports the special Isochron interface, the bacic arguments are set to this
        /// then.
        /// </param>
        /// <param name="methodData">
        /// The IComponentInterfaceMethodData containing all necessary information about the called generic
        /// method
        /// (method name and the parameters).
        /// </param>
        public void Execute(IIsoIOSystem ioSystem, IMethodData methodData)
        {
            // Only method data is mandatory; a null IO system makes the call a no-op.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            if (ioSystem != null)
            {
                // The IO system reads its inputs from methodData and writes any result back into
                // it. This class sets no ReturnValue itself, so the outcome is whatever the IO
                // system leaves there.
                ioSystem.GetPossAppCycle(methodData);
            }
        }
        #endregion  // Public-Section

        #endregion  // Methods
    }
    #endregion  // Classes
}
