using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// Represents the online device which is used by the online manager and provides all operations and properties
    /// to communicate with a physical hardware device resp. with a device which which is represented by an offline project.
    /// </summary>
    public interface IOnlineDevice : IDisposable
    {

        //----- Properties -----------------------

        /// <summary>
        /// Provides state information f communication and determines whether the device is online. 
        /// </summary>
        ConnectionState ConnectionState { get; }


        /// <summary>
        /// Determines whether the device is online.
        /// </summary>
        Boolean IsOnline { get; }


        /// <summary>
        /// Provides information about the availablility of TrickyTrigger at the target device (online or offline).
        /// </summary>
        TrickyTriggerLevel TrickyTriggerLevel { get; }


        /// <summary>
        /// Determines whether the online device is a S7-1200 device (PLus device).
        /// When an online device is not present, the method determines whether the offline device is a PLus device.
        /// </summary>
        Boolean IsPlusDevice { get; }


        /// <summary>
        /// Provides access to the encapsulated debug device.
        /// </summary>
        IDebugDevice DebugDevice
        {
            get;
        }

        /// <summary>
        /// Event that is raised when the connection state changed.
        /// </summary>
        event EventHandler<DeviceResultArgs> ConnectionStateChanged;

        /// <summary>
        /// Connection changes are reported through ConnectionStateChanged. Read ConnectionState or
        /// IsOnline there instead of assuming the call completed.
        /// </summary>
        void GoOnline();
        void GoOffline();

        /// <summary>
        /// Check CanJob for a JobType before calling CreateJob with it.
        /// </summary>
        Boolean CanJob( JobType jobType );
        IDebugJob CreateJob( JobType jobType );
        Condition GetCondition();
        /// <summary>
        /// Each call creates a new IDebugTrigger.
        /// </summary>
        IDebugTrigger CreateTrigger();

        /// <summary>
        /// counts all jobs with specified job types (e.g. watch jobs and force jobs) with a specified job state
        /// </summary>
        /// <param name="types">array of job types e.g. { Watch, Force }</param>
        /// <param name="state">job state</param>
        /// <returns>count of jobs with specified types and state</returns>
        Int32 CountRelatedJobs( JobType[] types, JobState state );
    }
}
