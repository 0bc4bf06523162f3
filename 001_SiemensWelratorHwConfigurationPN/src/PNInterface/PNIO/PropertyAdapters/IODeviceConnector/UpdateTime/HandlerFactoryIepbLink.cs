using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    /// <summary>
    /// Factory creates property adapter handler based on the update time mode of an attribute set
    /// </summary>
    internal class HandlerFactoryIepbLink : IHandlerFactory
    {
        public IHandler Create( PnUpdateTimeMode updateTimeMode, IInputData inputData )
        {
            if (inputData == null)
            {
                throw new ArgumentNullException( "inputData" );
            }

            // Automatic gets the read-only handler. Every other mode, including undefined values,
            // gets the manual handler.
            if (updateTimeMode == PnUpdateTimeMode.Automatic)
            {
                return new AutomaticHandlerIepbLink( inputData );
            }

            return new ManualHandlerIepbLink( inputData );
        }
    }
}
