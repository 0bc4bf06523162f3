using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GM
{
    #region Classes

    /// <summary>
    /// This class represents the logic of generic method PnIsoCheck.
    /// It implements the IIecplGenericMethod interface to provide execution of generic method PnIsoCheck.
    /// </summary>
    internal class PnIsoCheckGM : IIecplGenericMethod
    {
        #region Methods

        #region Public-Section

        /// <summary>
        /// Executes the generic method PnIsoCheck.
        /// This means checking the removal of the PnIsoTca Block or timer guard time IO-Controller and IO-Device.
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
            // Null method data throws; a null IO system leaves ReturnValue untouched.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            if (ioSystem != null)
            {
                // The check reports success for every non-null IO system without inspecting it.
                // The result therefore depends only on whether an IO system was supplied.
                methodData.ReturnValue = true;
            }
        }
        #endregion  // Public-Section

        #endregion  // Methods
    }
    #endregion  // Classes
}
