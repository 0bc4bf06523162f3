using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GM
{
    #region Classes

    /// <summary>
    /// This class represents the logic of generic method GetIsoTcaValid.
    /// It implements the IIecplGenericMethod interface to provide execution of generic method GetIsoTcaValid.
    /// </summary>
    internal class GetIsoTcaValidGM : IIecplGenericMethod
    {
        #region Methods

        #region Public-Section

        /// <summary>
        /// Executes the generic method GetIsoTcaValid
        /// This brings the global timestamp value between CPU and IO-Systems on which the timer guard time
        /// was started the last time.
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
            // A missing method data object is a caller error and throws, while a missing IO system
            // below is silently tolerated.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            if (ioSystem != null)
            {
                // The value is always written into the PnIsoTcaValid argument, even when it is -1.
                long lng = ioSystem.GetIsoTcaValid(methodData);

                methodData.Arguments["PnIsoTcaValid"] = lng;

                // A value of -1 means no valid timestamp. In that case ReturnValue is left as the
                // caller set it rather than being set to false.
                if (lng != -1)
                {
                    methodData.ReturnValue = true;
                }
            }
        }
        #endregion  // Public-Section

        #endregion  // Methods
    }
    #endregion  // Classes
}
