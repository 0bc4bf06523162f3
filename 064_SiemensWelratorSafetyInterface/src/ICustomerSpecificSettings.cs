using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// This interface exposes functionality to get or set customer specific failsafe settings for CPUs.
    /// These settings are used e.g. to change the failsafe behaviour.
    /// </summary>
    public interface ICustomerSpecificSettings
    {
        /// <summary>
        /// Returns all set customer specific settings.
        /// </summary>
        IEnumerable<CustomerSpecificSettings> CustomerSpecificSettings { get; }

        /// <summary>
        /// Checks the customer specific setting is active for this CPU.
        /// </summary>
        /// <param name="customerSpecificSetting"> The settings which should be checked. </param>
        /// <returns> True: if the settings is active for this CPU. </returns>
        bool HasCustomerSpecificSetting(CustomerSpecificSettings customerSpecificSetting);

        /// <summary>
        /// Sets the customer specific failsafe setting.
        /// </summary>
        /// <param name="customerSpecificSetting"> The settings which should be set. </param>
        void SetCustomerSpecificSetting(CustomerSpecificSettings customerSpecificSetting);

        /// <summary>
        /// Clears the customer specific failsafe setting.
        /// </summary>
        /// <param name="customerSpecificSetting"> The settings which should be cleared. </param>
        void ClearCustomerSpecificSetting(CustomerSpecificSettings customerSpecificSetting);
    }
}
