using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Failsafe runtimegroup communication interface.<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    public interface IFRuntimegroupCommunication : IFObject, IHasFcpu
    {
        /// <summary>
        /// Gets the parent rtg element
        /// </summary>
        IFRuntimegroup Runtimegroup { get; }

        /// <summary>
        /// Gets the communication db instance
        /// </summary>
        IFPlainRtgComDB CommunicationBlock { get; }

        /// <summary>
        /// Takes a shared data block while the getter returns an IFPlainRtgComDB, so the getter may
        /// not hand back the same object that was passed in; use HasCommunicationBlock to check for
        /// presence.
        /// </summary>
        void SetCommunicationBlock(IFSharedDataBlock newCommunicationDb);

        /// <summary>
        /// determines if CommunicationBlock island exists. Checking SideDirectory relation accordingly
        /// </summary>
        bool HasCommunicationBlock { get; }

        /// <summary>
        /// Gets or sets the number of the communication idb
        /// </summary>
        /// <value>The communication DB number.</value>
        int CommunicationDbNumber { get; set; }
    }
}
