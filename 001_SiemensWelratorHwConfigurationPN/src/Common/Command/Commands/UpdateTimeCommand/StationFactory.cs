/*
 * Builds Station objects for a connector in two variants that differ only in the attributes and
 * strategy they use. Create binds the update-time mode adapter to the "PnUpdateTimeMode"
 * attribute, takes the update-time adapter from the BL factory method and uses a GeneralStrategy
 * for the PIP lookup. CreateIepbLink binds to "PnUpdateTimeModeIePbLink", uses the IE/PB link
 * adapter and uses an IepbLinkStrategy that wraps a GeneralStrategy. StationCollector calls the
 * second method only for IE/PB link stations that have slaves.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.GreatestSelectedPipFinders;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.GreatestSelectedPipFinders.Helper;
using Navigator = Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.GreatestSelectedPipFinders.Helper.Navigator;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal class StationFactory : IStationFactory
    {
        public IStation Create(ICoreObject ioConnector)
        {
            if (ioConnector == null) throw new ArgumentNullException(nameof(ioConnector));

            // The connector is passed as both of the adapter's first two arguments.
            var updateTimeModePropertyAdapter = new UpdateTimeModePropertyAdapter(
                ioConnector,
                ioConnector,
                new UpdateTimeModeAttributeHelper("PnUpdateTimeMode")
            );
            var updateTimePropertyAdapter = new UpdateTimePropertyAdapterFactory().CreateForBL(ioConnector);
            IGreatestSelectedPipFinderStrategy strategy = new GeneralStrategy(new Navigator());

            return new Station(ioConnector, updateTimeModePropertyAdapter, updateTimePropertyAdapter, strategy);
        }

        public IStation CreateIepbLink(ICoreObject ioConnector)
        {
            if (ioConnector == null) throw new ArgumentNullException(nameof(ioConnector));

            var updateTimeModePropertyAdapter = new UpdateTimeModePropertyAdapter(
                ioConnector,
                ioConnector,
                new UpdateTimeModeAttributeHelper("PnUpdateTimeModeIePbLink")
            );
            var updateTimePropertyAdapter = new UpdateTimePropertyAdapterFactory().CreateForIepbLink(ioConnector);
            INavigator navigator = new Navigator();
            // The wrapped GeneralStrategy and the link strategy share one Navigator instance.
            IGreatestSelectedPipFinderStrategy strategy = new IepbLinkStrategy(new GeneralStrategy(navigator), navigator);

            return new Station(ioConnector, updateTimeModePropertyAdapter, updateTimePropertyAdapter, strategy);
        }
    }
}
