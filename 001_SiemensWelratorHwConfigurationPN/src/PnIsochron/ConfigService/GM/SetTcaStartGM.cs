using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GM
{
    #region Classes

    /// <summary>
    /// This class represents the logic of generic method SetTcaStart.
    /// It implements the IIecplGenericMethod interface to provide execution of generic method SetTcaStart.
    /// </summary>
    internal class SetTcaStartGM : IIecplGenericMethod
    {
        #region Methods

        #region Public-Section

        /// <summary>
        /// Executes the generic method SetTcaStart.
        /// This means getting the starting time stamp for the guard time observer
        /// which guarantees equal guard time for all subsystems during the global start via FB 210 STP.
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
            // Null method data is rejected with an exception, whereas a null IO system turns the
            // call into a no-op.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            if (ioSystem != null)
            {
                // All inputs and outputs travel through methodData. This class neither reads
                // arguments nor sets ReturnValue, leaving both to the IO system implementation.
                ioSystem.SetIsoTcaStart(methodData);
            }
        }
        #endregion  // Public-Section

        #endregion  // Methods
    }
    #endregion  // Classes
}
