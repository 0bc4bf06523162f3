using System;
using Siemens.Welrator.PlcLanguages.TisServer;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using JobCut = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobCut;
using JobState = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobState;
using TriggerEvent = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerEvent;
using TriggerMode = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>	
    /// The JobList is the container for all debug information
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DebugJobList : IDebugJobList, IDisposable
    {

        #region private members 

        /// <summary>
        /// m_Device is used only to construct the code and data address wrappers in GetNextAddress.
        /// </summary>
        private DebugDevice m_Device=null;
        private ITisJobList m_TisJobList=null;

        #endregion // private members


        #region constructors

        #region public DebugJobList(DebugDevice device, ITisJobList tisJobList)
        /// <summary> 
        /// Initializes a new instance of the <see cref="DebugJobList"/> class.
        /// </summary>
        /// <param name="device">in: The debug device.</param> 
        /// <param name="tisJobList">in: The job list object.</param> 
        public DebugJobList(DebugDevice device, ITisJobList tisJobList)
        {
            // Neither argument is checked. A null tisJobList leaves the GetNext methods returning
            // false, Size returning 0 and SetToFirst doing nothing.
            m_Device=device;
            m_TisJobList=tisJobList;
        }
        #endregion // public DebugJobList(ITisJobList tisJobList)

        #endregion // constructors
 

        #region functions


        #region GetNext
        /// <summary>
        /// GetNext, returns the information about a job.
        /// </summary>
        /// <param name="type">out: The job type.</param>
        /// <param name="number">out: The block number for user defined, the job number for
        /// diag buffer jobs. There are currently no jobs without block number.</param>
        /// <param name="cut">out: The cutting type.</param>
        /// <param name="state">out: The job state.</param> 
        /// <returns>True, if the next job could be read, otherwise false.</returns>
        /// <remarks>Refers to naming convention releaseNextJob.</remarks>
        [PlcInterface(Version="3.0", Usage="Testing/Debugging")]
        public bool GetNext(out JobType type, out int number, out JobCut cut, out JobState state)
        {
            // Set parameters to default values. 
            type= JobType.Unknown;
            number= -1;
            cut= JobCut.Running; 
            state= JobState.Unknown;
            

            // A missing job list is reported as "no next job" with the defaults above, not as an
            // exception.
            if (m_TisJobList == null)
            {
                return false;
            }

            // Retrieve the next data pertinent to the referenced job.
            String name;
            uint jobRid;
            byte[] clientData;
            TisJobType tisType;
            ushort tisNumber;
            Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobCut tisCut;
            PLInterface.PLDebug.JobState tisState;
            // GetNext, GetNextJobData and GetNextName all call the same m_TisJobList.GetNext.
            // Mixing them while walking the list therefore moves through whatever position that
            // list keeps. SetToFirst is the way back to the start.
            TisResult ret = m_TisJobList.GetNext(out name, out jobRid,out tisType, out tisNumber, out tisCut, out tisState, out clientData);

            // The server's values are copied into the out parameters before its result is checked.
            // The failure branch below overwrites them, so a caller sees real values only when
            // true is returned. The enum casts rely on matching numeric values, and C# does not
            // check them, so an unmatched server value passes through unchanged.
            type = (JobType)tisType;
            // tisNumber is a ushort, so number is always 0 to 65535 on success. That keeps the -1
            // default distinguishable from any real job or block number.
            number = (int)tisNumber;
            cut = (JobCut)tisCut;
            state = (JobState)tisState;

            if (ret != TisResult.OK)
            {
                // Reset parameters to default values. 
                type= JobType.Unknown;
                number= -1;
                cut= JobCut.Running; 
                state= JobState.Unknown;
                
                return false;
            }

            return true;
        }
        #endregion // GetNext



        #region GetNextJobData
        /// <summary>
        /// Returns JobName, JobRid, Jobtype and clientData.
        /// </summary>
        /// <param name="name">out: The name of the job. (PROGRAM::userProgram)</param>
        /// <param name="jobRid">[out] RID of the Job for test configuration. It is 0 for standard jobs.</param>
        /// <param name="type">out: The jobtype of the job.</param>
        /// <param name="clientData">[out] Job type dependent additional data.</param>
        /// <returns>True, if the Jobdata could be read, otherwise false.</returns>
        /// <remarks>Refers to naming convention getNextJobData.</remarks>
        [PlcInterface(Version="3.0", Usage="Testing/Debugging")]
        public bool GetNextJobData(out string name, out uint jobRid, out JobType type, out byte[] clientData)
        {
            // Set parameters to default values. 
            name="";
            jobRid=0;
            type= JobType.Unknown;
            clientData=null;

            // Set parameters to invalid values. 
            int number= -1;
            // These mirror the GetNext defaults so that a failed read leaves the same invalid
            // markers in every variant.
            JobCut cut= JobCut.Running; 
            JobState state= JobState.Unknown;
            
            // Same rule as GetNext: without a job list the defaults stay and false is returned.
            if (m_TisJobList == null)
            {
                return false;
            }

            // Retrieve the next data pertinent to the referenced job.
            TisJobType tisType;
            ushort tisNumber;
            Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobCut tisCut;
            PLInterface.PLDebug.JobState tisState;
            // name, jobRid and clientData are handed straight to the server call, so on success
            // they hold exactly what it returned. On failure they are reset below to "", 0 and
            // null.
            TisResult ret = m_TisJobList.GetNext(out name, out jobRid, out tisType, out tisNumber, out tisCut, out tisState, out clientData);

            type = (JobType)tisType;
            number = (int)tisNumber;
            cut = (JobCut)tisCut;
            state = (JobState)tisState;

            if (ret != TisResult.OK)
            {
                // Reset parameters to default values. 
                name="";
                jobRid=0;
                type= JobType.Unknown;
                clientData=null;

                // Reset parameters to invalid values. 
                number= -1;
                cut= JobCut.Running; 
                state= JobState.Unknown;
                return false;
            }

            return true;
        }
        #endregion // GetNextJobData


        #region GetNextName
        /// <summary>
        /// Returns JobName, JobRid and Jobtype.
        /// </summary> 
        /// <param name="name">out: The name of the job. (PROGRAM::userProgram)</param>
        /// <param name="jobRid">[out] RID of the Job for test configuration. This is 0 for default jobs.
        /// Does not fail for job lists (only diag, without signal dependencies) to make the plug-in work for test buffer dlls 
        /// which do not support test configurations. </param>
        /// <param name="type">out: The jobtype of the job.</param>        
        /// <returns>True, if the Jobdata could be read, otherwise false.</returns>
        /// <remarks>Refers to naming convention getNextName.</remarks>
        [PlcInterface(Version="1.5", Usage="Testing/Debugging")]
        public bool GetNextName(out string name, out uint jobRid, out JobType type)
        {
            // Set parameters to default values. 
            name="";
            jobRid=0;
            type= JobType.Unknown;
            
            // Set parameters to invalid values. 
            int number= -1;
            // Same invalid markers as in GetNext; they are local and are not returned.
            JobCut cut= JobCut.Running; 
            JobState state= JobState.Unknown;
            
            if (m_TisJobList == null)
            {
                return false;
            }

            // Retrieve the next data pertinent to the referenced job.
            TisJobType tisType;
            ushort tisNumber;
            Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobCut tisCut;
            PLInterface.PLDebug.JobState tisState;
            byte[] clientData;
            // clientData is requested here only because the server call needs the out parameter;
            // this method does not return it.
            TisResult ret = m_TisJobList.GetNext(out name, out jobRid, out tisType, out tisNumber, out tisCut, out tisState, out clientData);

            type = (JobType)tisType;
            number = (int)tisNumber;
            cut = (JobCut)tisCut;
            state = (JobState)tisState;

            if (ret != TisResult.OK)
            {
                // Reset parameters to default values. 
                name="";
                jobRid=0;
                type= JobType.Unknown;

                // Reset parameters to invalid values. 
                number= -1;
                cut= JobCut.Running; 
                state= JobState.Unknown;
                return false;
            }

            return true;
        }
        #endregion GetNextName


        #region SetToFirst
        /// <summary>
        /// SetToFirst reads names and trace info at the start.
        /// </summary>     
        /// <remarks>Refers to naming convention setToFirst.</remarks>
        [PlcInterface(Version="1.5", Usage="Testing/Debugging")]
        public void SetToFirst()
        {
            // Without a job list there is nothing to rewind, so the call is silently ignored.
            if (m_TisJobList != null)
            {
                m_TisJobList.SetToFirst();
            }
        }
        #endregion // SetToFirst

        #region Size
        /// <summary>
        /// Last known number of jobs in the JobList.
        /// </summary>
        /// <remarks>Refers to naming convention size.</remarks>
        [PlcInterface(Version="1.5", Usage="Testing/Debugging")]
        public int Size
        {
            get
            {
                if (m_TisJobList == null)
                {
                    // No job list is reported as an empty list.
                    return 0;
                }                
                // In an unchecked context, a value above int.MaxValue becomes negative after this
                // cast.
                return (int)(m_TisJobList.Size);
            }
        }
        #endregion // Size


        #region GetNextAddress
        /// <summary>
        /// GetNextAddress, returns the information about a breakpoint address.
        /// </summary>
        /// <param name="triggerEvent">out: The trigger event.</param>
        /// <param name="triggerMode">out: The trigger mode.</param>
        /// <param name="codeAddress">out: The code address.</param>
        /// <param name="dataAddress">out: The data address.</param>
        /// <param name="conditions">out: True for a breakpoint with conditions.</param>
        /// <remarks>Refers to naming convention getNextAddress.</remarks>
        [PlcInterface(Version="3.0", Usage="Testing/Debugging")]
        public void GetNextAddress(out TriggerEvent triggerEvent, out TriggerMode triggerMode, 
                                  out IDebugCodeAddress codeAddress, out IDebugDataAddress dataAddress,
                                  out bool conditions)
        {
            PLInterface.PLDebug.TriggerEvent tisTriggerEvent;
            PLInterface.PLDebug.TriggerMode tisTriggerMode;
            ITisCodeAddress tisCodeAddress;
            ITisDataAddress tisDataAddress;
            // Unlike the GetNext methods, this one has no null check on m_TisJobList and reports
            // failure by exception rather than by a false return.
            TisResult ret = m_TisJobList.GetNextAddress(out tisTriggerEvent, out tisTriggerMode, out tisCodeAddress, out tisDataAddress, out conditions);

            triggerEvent = (TriggerEvent)tisTriggerEvent;
            triggerMode = (TriggerMode)tisTriggerMode;

            // The wrappers are built and Recreate is run on whatever the server handed back, even
            // when ret is not OK. The result is checked only after both addresses are assigned.
            // Every call creates new wrapper objects bound to m_Device.
            DebugCodeAddress debugCodeAddress = new DebugCodeAddress(m_Device);
            debugCodeAddress.Recreate(tisCodeAddress);
            codeAddress = debugCodeAddress;

            DebugDataAddress debugDataAddress = new DebugDataAddress(m_Device);
            debugDataAddress.Recreate(tisDataAddress);
            dataAddress = debugDataAddress;

            // Code that walks addresses must catch DebugServiceException; there is no false return
            // to stop on.
            if (ret != TisResult.OK)
            {
                //die ITis-MethodenNamen(wie hier GetNextAddress) kommen im classlib.tlb
                // nicht vor, werden deshalb sicherheitshalber im Text angegeben
                throw new DebugServiceException("ITisJobList.GetNextAddress failed!");
            }

            
        }
        #endregion GetNextAddress


        #region GetNextTraceMeasurement
        /// <summary>
        /// GetNextTraceMeasurement
        /// </summary>
        /// <param name="name">out: The name of the measurements.</param>
        /// <param name="rid">out: The RID of the element.</param>
        /// <param name="number">out: The Trace number.</param>
        /// <param name="activationTime">out: The activation time in usec.</param>
        /// <param name="savingTime">out: The saving time in usec.</param>
        /// <remarks>Refers to naming convention getNextTraceMeasurement.</remarks>
        [PlcInterface(Version="3.0", Usage="Testing/Debugging")]
        public bool GetNextTraceMeasurement(out string name, out uint rid, out uint number,
                                           out UInt64 activationTime, out UInt64 savingTime)
        {
            // This method never calls the server. It always returns false, with a null name and
            // every number zero.
            name=null;
            rid = 0;
            number = 0;
            activationTime = 0;
            savingTime = 0;
            return false;
        }
        #endregion GetNextTraceMeasurement

        #endregion // functions


        #region IDisposable Members

        /// <summary>
        /// Intentionally provided for future use.        
        /// </summary>
        public void Dispose()
        {
            // Dispose of the managed and unmanaged resources of this object and suppress finalization
            Dispose(true);
            // Called after Dispose(true) so that a finalizer in a derived class does not run again
            // for an object already disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Intentionally provided for future use.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion IDisposable Members
    }
}
