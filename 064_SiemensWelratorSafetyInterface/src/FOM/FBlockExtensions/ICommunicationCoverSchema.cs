using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents a driver schema of com cover for F-program communication.
    /// </summary>
    public interface ICommunicationCoverSchema : ICoverSchema, IUdtBasedCoverSchema, IBlockInterfaceFingerprint
    {
        /// <summary>
        /// Holds a list of all FCommunications associated with the driver instance
        /// </summary>
        IEnumerable<IFCommunication> FCommunications { get; }

        /// <summary>
        /// The direction the schema is handling.
        /// </summary>
        Direction Direction { get; set; }
    }
}
