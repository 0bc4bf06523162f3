/*
 * Copies the io system's name, io system number and position number into the method data arguments
 * under fixed keys. It reports success only when all three values are usable.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GM
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Isochron;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod;

    /// <summary>
    /// Implements the generic method GetIOSystemCarrierData.
    /// </summary>
    internal class GetIoSystemCarrierDataGM : IIecplGenericMethod
    {
        /// <summary>
        /// Executes the specifc generic method.
        /// </summary>
        /// <param name="ioSystem">The ioSystem providing the data.</param>
        /// <param name="methodData">The method data.</param>
        public void Execute(IIsoIOSystem ioSystem, IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }

            // With a null io system, no arguments are written and ReturnValue is left unchanged.
            if(ioSystem != null)
            {
                var name = ioSystem.GetName();
                var positionNumber = ioSystem.GetIoSystemPositionNumber();
                var ioSystemNumber = ioSystem.GetIoSystemNumber();

                // All three arguments are written before validation, so callers also get values
                // that fail the check.
                methodData.Arguments["Name"] = name;
                methodData.Arguments["IOSystemNumber"] = ioSystemNumber;
                methodData.Arguments["PositionNumber"] = positionNumber;

                // An empty name or uint.MaxValue in either number counts as failure and leaves
                // ReturnValue unchanged.
                if(!string.IsNullOrEmpty(name) && ioSystemNumber != uint.MaxValue && positionNumber != uint.MaxValue)
                {
                    methodData.ReturnValue = true;
                }
            }            
        }
    }
}
