namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>Extends the <see cref="IIODeviceManagerContext"/>.</summary>
    internal static class IODeviceManagerContextExtension
    {
        /// <summary>Tries to the get the parameter <paramref name="parameter"/> and returns a boolean wether the parameter is true or false.
        /// </summary>
        /// <param name="context">A context instance of <see cref="IIODeviceManagerContext"/>.</param>
        /// <param name="parameter">An <see cref="IODeviceManagerContextParameter"/>.</param>
        /// <returns><c>true</c> if the <paramref name="parameter"/> exists and is <c>true</c>, otherwise <c>false</c>.
        /// </returns>
        public static bool GetParameter(this IIODeviceManagerContext context, IODeviceManagerContextParameter parameter)
        {
            var value = false;
            // A null context, a missing parameter or a stored false all give false; a stored value
            // that is not a bool throws at the cast.
            return (context != null && context.TryGetParameter(parameter, out value)) && value;
        }
    }
}
