/*
 * Builds update time property adapters for an IO device connector in three variants. One serves
 * business logic without validation or selectable values. One serves the UI with a validator and a
 * named value service. The IepbLink variant uses HandlerFactoryIepbLink and
 * UpdateTimePropertyAdapterIepbLink. Each call creates its own InputData, so adapters do not share
 * cached lookups.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal class UpdateTimePropertyAdapterFactory
    {
        /// <summary>
        /// Returns a property adapter which does not support UI operations but only operations needed from the business logic
        /// </summary>
        /// <param name="ioDevice_Profinet">the owner object</param>
        /// <returns></returns>
        public IPropertyAdapter CreateForBL(ICoreObject ioDevice_Profinet)
        {
            if (ioDevice_Profinet == null)
            {
                throw new ArgumentNullException(nameof(ioDevice_Profinet));
            }

            var inputData = new InputData(ioDevice_Profinet);
            var handlerFactory = new HandlerFactory();

            // The factory instance itself is passed as the owner.
            return new UpdateTimePropertyAdapter(this, inputData, handlerFactory);
        }

        /// <summary>
        /// Returns a property adapter form the UI
        /// </summary>
        /// <param name="ioDevice_Profinet">the owner object</param>
        /// <returns></returns>
        public IPropertyAdapter CreateForUI(ICoreObject ioDevice_Profinet)
        {
            if (ioDevice_Profinet == null)
            {
                throw new ArgumentNullException(nameof(ioDevice_Profinet));
            }

            var inputData = new InputData(ioDevice_Profinet);
            var handlerFactory = new HandlerFactory();
            var validator = new Validator();
            var namedValueService = new NamedValueService();

            return new UpdateTimePropertyAdapter(this, inputData, handlerFactory, validator, namedValueService);
        }


        public IPropertyAdapter CreateForIepbLink(ICoreObject ioDevice_Profinet)
        {
            if (ioDevice_Profinet == null)
            {
                throw new ArgumentNullException(nameof(ioDevice_Profinet));
            }

            var inputData = new InputData(ioDevice_Profinet);
            var han = new HandlerFactoryIepbLink();
            // Unlike the other two, this adapter takes no owner, and it reads
            // PnUpdateTimeModeIePbLink instead of PnUpdateTimeMode.
            return new UpdateTimePropertyAdapterIepbLink(inputData, han);
        }
    }
}
