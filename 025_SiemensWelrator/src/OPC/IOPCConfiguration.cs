using System;
using System.Globalization;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Specific interface that provides access to the OPC UA configuration stored in the IPI.
    /// </summary>
    public interface IOPCConfiguration
    {
        /// <summary>
        /// The plc name.
        /// </summary>
        string PlcName { get; }

        /// <summary>
        /// The plc firmware version.
        /// </summary>
        Version PlcFwVersion { get; }

        /// <summary>
        /// The project version.
        /// </summary>
        Version ProjectVersion { get; }

        /// <summary>
        /// The culture of the project.
        /// </summary>
        CultureInfo DefaultCulture { get; }
    }

}
