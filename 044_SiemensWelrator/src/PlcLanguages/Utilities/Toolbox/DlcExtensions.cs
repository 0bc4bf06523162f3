using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    public static class DlcExtensions
    {
        /// <summary>
        /// Unloads this <see cref="IDlc" />
        /// </summary>
        /// <param name="dlc"><see cref="IDlc" /> to unload</param>
        public static bool UnloadThisDlc(this IDlc dlc)
        {
            if (dlc == null)
            {
                return false;
            }

            // Unloading goes through the manager of the object's own working context.
            return dlc.WorkingContext.DlcManager.Unload(dlc);
        }

        /// <summary>
        /// Gets a service of the specified <see cref="T:System.Type" /> from the specified framework object.
        /// </summary>
        /// <typeparam name="T">the type of the service to be retrieved.</typeparam>
        /// <param name="dlc">the object.</param>
        /// <returns>
        /// an object of type <typeparamref name="T" /> that represents the requested service; or <see langword="null" />
        /// if the service is not supported by the object.
        /// </returns>
        public static T GetService<T>(this object dlc) where T : class
        {
            // The object itself is preferred over any service it provides.
            if (dlc is T service)
            {
                return service;
            }

            // Yields null when the object is not a service provider, or when the service is
            // missing or of a different type.
            return (T)(dlc as IServiceProvider)?.GetService(typeof(T));
        }
    }
}
