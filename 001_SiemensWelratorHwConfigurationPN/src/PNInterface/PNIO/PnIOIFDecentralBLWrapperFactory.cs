namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// Provides factory methods for creating PnIOIFDecentralBLWrapper objects.
    /// </summary>
    internal static class PnIOIFDecentralBLWrapperFactory
    {
        /// <summary>
        /// Creates a business logic wrapper object, for the specified interface.
        /// </summary>
        /// <param name="interfaceSubModule">The specified interface submodule.</param>
        /// <returns>Created business logic wrapper object.</returns>
        public static IPnIOIFDecentralBLWrapper Create(IConfigBase interfaceSubModule)
        {
            // A null submodule yields a null-object wrapper instead of null, so callers can use
            // the result without checking.
            if (interfaceSubModule == null)
            {
                return new PnIOIFDecentralNullBlWrapper();
            }

            return new PnIOIFDecentralBLWrapperPoc(interfaceSubModule);
        }

        /// <summary>
        /// Returns the business logic wrapper which contains default cycle time calculation, or the current
        /// business logic wrapper if its default cycle time calculation wrapper is not "new".
        /// </summary>
        /// <param name="wrapper">The specified business logic wrapper.</param>
        /// <returns>The default cycle time calculation wrapper.</returns>
        /// <remarks>Method to ease the work of adding new cycle time calculation wrappers.</remarks>
        public static IPnIOIFDecentralCycleTimesBLWrapper GetDefaultCycleTimesBlWrapper(IPnIOIFDecentralBLWrapper wrapper)
        {
            // Wrappers with new cycle-time logic hand out their DefaultConnector. Any other
            // wrapper serves as its own cycle-time wrapper, and a null wrapper returns null.
            INewPnIOIFDecentralBLWrapper containingNewCycleTimeCalculations = wrapper as INewPnIOIFDecentralBLWrapper;
            if (containingNewCycleTimeCalculations != null)
            {
                return containingNewCycleTimeCalculations.DefaultConnector;
            }

            return wrapper;
        }
    }
}
