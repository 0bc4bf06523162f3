/*
 * Gets a tag's browsable view through its IServiceProvider interface, giving null when the tag is
 * not a service provider or offers no IBrowsable.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.DomainServices;
    using System;

    internal static class BLTagExtensions
    {
        public static IBrowsable GetBrowsable(this IBLTag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }

            return (tag as IServiceProvider)?.GetService(typeof(IBrowsable)) as IBrowsable;
        }
    }
}
