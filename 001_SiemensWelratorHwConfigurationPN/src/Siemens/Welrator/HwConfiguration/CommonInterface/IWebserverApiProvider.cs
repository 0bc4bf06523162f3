using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// Tells what a device's web server offers (its programming interface), for the device given.
    /// </summary>
    public interface IWebserverApiProvider
    {
        /// <summary>Reads the capabilities of the device (its hardware target).</summary>
        void Init(IDomainObject hwTarget);

        /// <summary>Whether the device's web server has the system web pages.</summary>
        bool IsSystemWebPagesSupported { get; }
    }
}
