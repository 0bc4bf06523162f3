using System;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using F_COVER = Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Represents a cover.
    /// </summary>
    public interface IFCommunicationInfo
    {
        /// <summary>
        /// Gets or sets the name of the communication.
        /// </summary>
        /// <value>
        /// The name of the communication.
        /// </value>
        string CommunicationName { get; set; } 

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>
        /// The timeout.
        /// </value>
        Int32 Timeout { get; set; }

        /// <summary>
        /// Gets or sets the communication guid.
        /// </summary>
        /// <value> The communication guid. </value>
        Guid CommunicationGuid { get; set; }

        /// <summary>
        /// Gets or sets the direction in which the F_COVER communication works.
        /// </summary>
        /// <value> The direction of the F_COVER communcation. </value>
        F_COVER.Direction Direction { get; set; }

        /// <summary>
        /// Gets or sets the RID of the IDB associated with the F_COVER communication.
        /// </summary>
        /// <value>
        /// The rid of the IDB.
        /// </value>
        uint RidOfAssociatedIdb { get; set; }
    }
}
