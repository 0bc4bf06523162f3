using System.Linq;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation
{
    /// <summary>
    /// Provides a <see cref="IFingerprintInvalidator"/> that contains other <see cref="IFingerprintInvalidator"/> instances.
    /// </summary>
    /// <remarks>
    /// When <see cref="Startup"/> is called all contained <see cref="IFingerprintInvalidator"/> will be triggered to do the same.
    /// Also <see cref="Shutdown"/> will do the same for the contained instances.
    /// These calls will be forwarded to the contained <see cref="IFingerprintInvalidator"/> instances.
    /// </remarks>
    public sealed class FingerprintInvalidatorContainer : IFingerprintInvalidator
    {
        private readonly IFingerprintInvalidator[] m_HostedInvalidators;

        /// <summary>
        /// Initializes a new instance of the <see cref="FingerprintInvalidatorContainer"/> class.
        /// </summary>
        /// <param name="hostedInvalidators">
        ///     The collection of <see cref="IFingerprintInvalidator"/> instances being host by this class.
        ///     Can be <c>null</c> or contain <c>null</c> values: in this cases these values are ignored.
        /// </param>
        public FingerprintInvalidatorContainer(params IFingerprintInvalidator[] hostedInvalidators)
        {
            // Null entries and a null array are both reduced to an array without nulls, so Startup
            // and Shutdown never need a null check. A private copy is kept, so changes to the
            // caller's array do not affect the hosted set.
            m_HostedInvalidators = hostedInvalidators?.Where(a => a != null).ToArray() ?? new IFingerprintInvalidator[0];
        }

        void IFingerprintInvalidator.Startup()
        {
            // Invalidators are started in the order they were passed. An exception from one stops
            // the loop and leaves the later ones not started.
            foreach (var item in m_HostedInvalidators)
            {
                item.Startup();
            }
        }

        void IFingerprintInvalidator.Shutdown()
        {
            // Shutdown uses the same order as Startup, not the reverse. An exception from one
            // leaves the remaining ones still running.
            foreach (var item in m_HostedInvalidators)
            {
                item.Shutdown();
            }
        }
    }
}
