using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.Documents;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
  /// <summary>
  /// Class representing a variable modify job to the device.
  /// </summary>
  internal class VarModifyJob : VarJob
  {
    #region members
    private IDebugModifyJob m_RunningDebugModifyJob = null;          //modify jobs currently running in debug session
    private IDebugModifyJob m_RunningDebugModifyJobExtension = null; //modify jobs currently running in debug session
    private IDebugModifyJob m_OfflineDebugModifyJob = null;          //modify jobs collecting data
    private IDebugModifyJob m_OfflineDebugModifyJobExtension = null; //modify jobs collecting data
    private IDebugStateJob m_RunningDebugStateJob = null;            //state jobs currently running in debug session
    private IDebugStateJob m_OfflineDebugStateJob = null;            //state jobs collecting data

    private bool m_IsTriggerSmart;                                   //the trigger is smart if Start event is: OB 31 and OB 40 for MODIFY and FIXED-TRIGGER

    private int m_JobInstalledEventsReceived = 0;
    private int m_JobRemovedEventsReceived = 0;
    private int m_NumOfInstalledModifyJobs = 0;

    private List<IVarLine> m_OfflineValueListCheckedInOfflineMode = null;

    private bool m_LegitimationCanceled = false;

    private int m_NumberOfFailsafeOperands = 0;
    private bool m_RunningJobContainsFailsafeOperands = false;
    #endregion


    #region properties

    /// <summary>
    /// Gets the trigger mode: if the trigger is smart its NORMAL else the mode of the trigger.
    /// </summary>
    public TriggerMode DebugTriggerMode
    {
      get
      {

        // This condition (smart trigger, known device, non-plus device) recurs throughout the
        // class. It selects the two-job mode with a state job, whose device trigger mode is always
        // NORMAL.
        if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
          return TriggerMode.NORMAL;
        else
          return VarTrigger.DebugTriggerMode;
      }
    }

    /// <summary>
    /// Gets whether the trigger is smart which means if event is OB 31 or OB 40 for trigger MODIFY and FIXED-TRIGGER.
    /// </summary>
    public bool IsTriggerSmart
    {
      get { return m_IsTriggerSmart; }
    }

    /// <summary>
    /// Returns true, if the modify job contains at least one failsafe operand.
    /// </summary>
    public bool ContainsFailsafeOperand
    {
      get
      {
        return m_NumberOfFailsafeOperands > 0;
      }
    }

    /// <summary>
    /// Returns true, if the running modify job is known to contain at least one failsafe operand.
    /// </summary>
    public bool RunningJobContainsFailsafeOperand
    {
      get
      {
        return m_RunningJobContainsFailsafeOperands;
      }
    }

    #endregion

    #region construction
    /// <summary>
    /// Constructor for a system defined job modify block like IMAGE_INPUT or IMAGE_OUTPUT.
    /// </summary>
    /// <param name="varTable">the associated VarTable</param>
    /// <param name="vatDevice">the device on which the job shall be installed</param>
    /// <param name="waitTime">the amount of time (in ms) between the evaluations of the job </param>
    /// <param name="varTrigger">the trigger shall be used with the job</param>
    public VarModifyJob(IVarTableInternal varTable, IVatDeviceInternal vatDevice, int waitTime, IVarTrigger varTrigger, JobResultHandler varJobResultAsync)
      : base(varTable, vatDevice, varTrigger, VatJob.Modify, waitTime)
    {
      // VarTrigger already reads the trigger set by the base constructor, so this null check
      // cannot protect that constructor.
      if (varTrigger == null)
        throw new ArgumentNullException("varTrigger");

      //default behavior for modify jobs 
      if (VarTrigger.Cyclic)
        VarJobExecutionMode = ExecutionMode.Continuous;
      else
        VarJobExecutionMode = ExecutionMode.SingleShot;

      //set the result handler
      DebugJobResultAsync = new JobResultHandler(OnDebugJobResult);

      //call external result handler
      if (varJobResultAsync != null)
        JobResultAsync += varJobResultAsync;

      //MODIFY, FIXED_TRIGGER and FIXED_CYCLE are smart triggers
      m_IsTriggerSmart = (VarTrigger == Businesslogic.VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.None));

      //create new offline modify jobs
      if (!CreateOfflineDebugModifyJob())
        throw new VatServiceException("Could not create " + this.VarJobType.ToString() + " job.");

    }
    #endregion

    #region VarModifyJob Methods

    /// <summary>
    /// Appends the given line to the job and returns the info if the job is full.
    /// A PDU overload is handled by the job itself and the corresponding lines are added to the VarLineListBigger55Bytes property.
    /// </summary>
    /// <param name="line">The line to be appended to the job.</param>
    /// <remarks>If any invalid address is passed it will of course not be appended</remarks>
    public AppendJobResult Append(IVarLine line)
    {
      AppendJobResult result = AppendJobResult.InvalidAddress;

      if (line == null)
        return result;

      // The offline jobs may have been disposed, for example by DisposeSingleShot. They are
      // recreated on demand before the line is appended.
      if (m_OfflineDebugModifyJob == null ||
         (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice && m_OfflineDebugModifyJobExtension == null))
      {
        if (!CreateOfflineDebugModifyJob())
          return result;
      }

      result = AppendLineToOfflineJob(line);

      if (result == AppendJobResult.Ok)
      {
        //add the value to the job internal list
        AddValueToOfflineValueList(line);

        // The failsafe counter is kept in step with OfflineVarValues. RemoveLine decrements it,
        // and the rebuild in online mode recounts it.
        if (((VarLine)line).Address.IsFailsafeOperand)
        {
          m_NumberOfFailsafeOperands = m_NumberOfFailsafeOperands + 1;
        }

        //every table entry change should be recognized 
        IsModified = true;
      }

      // every table entry change should be recognized
      // also if the append failed. Only then a job will be created on an update even
      // if all modify jobs are still invalid because the VarLine has not
      // been changed but added.
      IsJobRemoved = false;

      return result;
    }

    /// <summary>
    /// Removes a Line from all its modify Jobs.
    /// </summary>
    /// <remarks>
    /// The jobs need to be rebuilt by the caller.
    /// </remarks>
    /// <param name="line">The Line to be removed.</param>
    /// <param name="ignoreCheckedProperty">True, if the line may be removed, even if the checked-property is set</param>
    /// <returns>True, if the Line was successfully removed. False, if there is a problem with the Line, i.e. the Line is null and we can conclude that it has been removed.</returns>
    public bool RemoveLine(VarLine line, bool ignoreCheckedProperty)
    {
      if (line == null)
        return false;

      IVarAddressInternal address = line.Address;
      if (address == null)
        return false;

      //ignore real i/os
      if (OperandRange.IO == address.Range)
        return false;

      VarValue lineValue = line.GetValue(VarJobType) as VarValue;
      if (lineValue == null)
        return false;

      //only remove the lines from the offline jobs, the running jobs is rebuilt after remove
      if (!ignoreCheckedProperty && lineValue != null && lineValue.Checked == true)
        return false;

      // A line not in the offline job may still wait in one of the not-in-job lists. It is removed
      // from each of them so that a rebuild does not re-append it.
      if (!OfflineVarValues.Contains(line))
      {
        // line is not appended to the offline job, it has to be removed from plus jobs 
        if (VarLineListNotInJobPduSize != null && VarLineListNotInJobPduSize.Contains(line))
          VarLineListNotInJobPduSize.Remove(line);
        if (VarLineListNotInJobCheckedCollision != null && VarLineListNotInJobCheckedCollision.Contains(line))
          VarLineListNotInJobCheckedCollision.Remove(line);
        if (VarLineListNotInJobOnOfflineMismatch != null && VarLineListNotInJobOnOfflineMismatch.Contains(line))
          VarLineListNotInJobOnOfflineMismatch.Remove(line);
        if (VarLineListNotInJobBasicModeMismatch != null && VarLineListNotInJobBasicModeMismatch.Contains(line))
          VarLineListNotInJobBasicModeMismatch.Remove(line);
      }
      else
      {
        // Detaching may refuse. In that case nothing is changed and false is returned.
        if (!lineValue.DetachVarJob(false, SingleShot, ignoreCheckedProperty))
        {
          // has not been removed from job
          return false;
        }

        IsModified = true;

        //remove the value from the job internal list
        OfflineVarValues.Remove(line);

        if (line.Address.IsFailsafeOperand)
        {
          // removed all address associated with failsafe operands from the offline jobs
          m_NumberOfFailsafeOperands = m_NumberOfFailsafeOperands - 1;
        }
      }

      // The line is also dropped from the list of lines checked in offline mode, so
      // RebuildOfflineJobInOfflineMode does not append it again.
      if (m_OfflineValueListCheckedInOfflineMode != null && m_OfflineValueListCheckedInOfflineMode.Contains(line))
      {
        m_OfflineValueListCheckedInOfflineMode.Remove(line);
      }

      //remove also the modify collisions shown during checked offline
      RemoveModifyCheckedCollisions(line);

      return true;
    }

    /// <summary>
    /// Collisions recorded for the line's address are cleared, so the table no longer shows them
    /// once the line is removed.
    /// </summary>
    private void RemoveModifyCheckedCollisions(IVarLine line)
    {
      if (line == null)
        return;

      VarAddress address = ((VarAddress)line.Address);
      if (address == null)
        return;

      address.ModifyCheckedCollisions.RemoveCollisions();
    }
    #endregion

    #region VarJob methods

    /// <summary>
    /// Installs the job on the device creating all neccessary internal jobs.
    /// </summary>
    public override void Install()
    {
      // A job is installed only when no install or remove is pending, no job is running, and there
      // is at least one line. Otherwise the call does nothing.
      if (JobInstallationInProgress || JobRemovingInProgess)
        return;

      if (IsJobRunning)
        return;

      if (OfflineVarValues.Count == 0)
        return;

      //FirstRunFinished should be false when installing a new job
      FirstRunFinished = false;

      m_LegitimationCanceled = false;

      //install all modify jobs in offline mode
      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        if (m_OfflineDebugModifyJob != null && m_OfflineDebugModifyJobExtension != null && m_OfflineDebugStateJob != null)
        {
          int numOfValuesInJob1 = GetNumberOfValuesInJob(m_OfflineDebugModifyJob);
          int numOfValuesInJob2 = GetNumberOfValuesInJob(m_OfflineDebugModifyJobExtension);

          // This counts how many modify jobs actually hold values: 0, 1 or 2. The InstallOk and
          // RemoveOk counters are compared against this number.
          if (numOfValuesInJob1 == 0 && numOfValuesInJob2 == 0)
            m_NumOfInstalledModifyJobs = 0;
          else if ((0 < numOfValuesInJob1 && numOfValuesInJob2 == 0) || (numOfValuesInJob1 == 0 && 0 < numOfValuesInJob2))
            m_NumOfInstalledModifyJobs = 1;
          else
            m_NumOfInstalledModifyJobs = 2;

          // The lock is taken when either job holds values. Lines are unlocked again on RemoveOk, on error,
          // after a single execution, or when the device goes offline.
          if (numOfValuesInJob1 > 0 || numOfValuesInJob2 > 0)
          {
            //Lock all VarLines in the m_OfflineVarValues list against deletion before the Modify DebugJob is installed. 
            LockLinesAgainstDeletionWhileModifying(OfflineVarValues);
          }

          if ((numOfValuesInJob1 > 0) && (m_OfflineDebugModifyJob != null))
          {
            ApplyJobStateInstalling();
            JobInstallationInProgress = true;
            IsJobRemoved = false;
            m_OfflineDebugModifyJob.Install();
          }

          //Exit if LEGITIMATION CANCELLED by user
          if (m_LegitimationCanceled)
            return;

          if ((numOfValuesInJob2 > 0) && (m_OfflineDebugModifyJobExtension != null))
          {
            ApplyJobStateInstalling();
            JobInstallationInProgress = true;
            IsJobRemoved = false;
            m_OfflineDebugModifyJobExtension.Install();
          }
        }
      }
      else if (m_OfflineDebugModifyJob != null && OfflineVarValues.Count > 0)
      {
        //Lock all VarLines in the m_OfflineVarValues list against deletion before the Modify DebugJob is installed. 
        LockLinesAgainstDeletionWhileModifying(OfflineVarValues);

        ApplyJobStateInstalling();
        JobInstallationInProgress = true;
        IsJobRemoved = false;
        m_OfflineDebugModifyJob.Install();
      }
    }

    /// <summary>
    /// Starts the job on the specified device, i.e. the job will be executed periodically.
    /// </summary>
    public override void Start()
    {
      //check if debug job trigger mode is MODIFY_WRITECONTEXT or SINGLE_SHOT
      if (DebugTriggerMode != TriggerMode.MODIFY_WRITECONTEXT &&
          DebugTriggerMode != TriggerMode.SINGLE_SHOT)
      {
        // In the two-job mode the state job starts both modify jobs together. It is installed only
        // when both running modify jobs and the state job exist.
        if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
        {
          //start both modify jobs for S7-Modify Job using the state jobs
          if (m_RunningDebugModifyJob != null && m_RunningDebugModifyJobExtension != null &&
              m_RunningDebugStateJob != null)
            m_RunningDebugStateJob.Install();
        }
        else
        {
          //start modify job only, if it is in job state added
          if (m_RunningDebugModifyJob != null && (m_RunningDebugModifyJob.JobState & JobState.Starting) == 0 && (m_RunningDebugModifyJob.JobState & JobState.Added) > 0)
          {
            ApplyJobStateStarting();
            m_RunningDebugModifyJob.Start();
          }
        }
      }
    }

    /// <summary>
    /// Stops the job on the specified device, i.e. the job will be no longer executed periodically.
    /// </summary>
    public override void Stop()
    {
      if (JobInstallationInProgress || JobRemovingInProgess)
        return;

      // Only the single-job mode is stopped here. Single shot jobs are not stopped.
      if (!IsTriggerSmart || VatDevice == null || VatDevice.IsPlusDevice)
      {
        //single shot should restart the job every time a variabel is appended
        if (!SingleShot)
        {

          //check wheter the debug job is already started on the device
          if (m_RunningDebugModifyJob != null)
          {
            if ((m_RunningDebugModifyJob.JobState & JobState.Starting) > 0)
            {
              // For MODIFY_ONCE and SINGLE_SHOT, the job is stopped only where the trigger event
              // can still fire in the current operating state. In run or startup this means only
              // UpdateProgram; in stop or halt it means StartProgram, RestartProgram or
              // UpdateProgram.
              if (DebugTriggerMode == TriggerMode.MODIFY_ONCE || DebugTriggerMode == TriggerMode.SINGLE_SHOT)
              {
                if (VatDevice.CurrentOperatingState.IsRunning || VatDevice.CurrentOperatingState.IsStarting)
                {
                  if (VarTrigger.DebugTriggerEvent == TriggerEvent.UpdateProgram)
                  {
                    ApplyJobStateStopping();
                    m_RunningDebugModifyJob.Stop();
                  }
                }
                else if (VatDevice.CurrentOperatingState.IsStoppedOrHalted)
                {
                  if (VarTrigger.DebugTriggerEvent == TriggerEvent.StartProgram || VarTrigger.DebugTriggerEvent == TriggerEvent.RestartProgram || VarTrigger.DebugTriggerEvent == TriggerEvent.UpdateProgram)
                  {
                    ApplyJobStateStopping();
                    m_RunningDebugModifyJob.Stop();
                  }
                }
              }
              else
              {
                ApplyJobStateStopping();
                m_RunningDebugModifyJob.Stop();
              }
            }

            FirstRunFinished = false;
            this.IsModified = false;
          }
        }
      }
    }

    /// <summary>
    /// Removes the already installed job from the device. The job will not be executed anymore.
    /// </summary>
    public override void Remove()
    {
      if (JobInstallationInProgress || JobRemovingInProgess)
        return;

      m_LegitimationCanceled = false;

      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        //remove both modify jobs
        if (m_RunningDebugModifyJob != null && m_RunningDebugModifyJobExtension != null &&
            m_RunningDebugStateJob != null)
        {
          // Only jobs in the Added state are removed. JobRemovingInProgess is set before the
          // device call so that the RemoveOk handler recognises the removal.
          if ((m_RunningDebugModifyJob.JobState & JobState.Added) > 0)
          {
            ApplyJobStateDeleting();
            JobRemovingInProgess = true;
            m_RunningDebugModifyJob.Remove();
          }

          //Exit if LEGITIMATION CANCELLED by user
          if (m_LegitimationCanceled)
            return;

          //remove second modify jobs added to used in isp mode
          if (m_RunningDebugModifyJobExtension != null && (m_RunningDebugModifyJobExtension.JobState & JobState.Added) > 0)
          {
            ApplyJobStateDeleting();
            JobRemovingInProgess = true;
            m_RunningDebugModifyJobExtension.Remove();
          }
        }
      }
      else
      {
        //check wheter the debug job is already started on the device
        if (m_RunningDebugModifyJob != null && (m_RunningDebugModifyJob.JobState & JobState.Added) > 0)
        {
          // For these trigger modes the same operating-state rule decides whether a removal is
          // sent. In stop or halt, an UpdateProgram job is removed only once it has been started.
          if (DebugTriggerMode == TriggerMode.MODIFY_ONCE || DebugTriggerMode == TriggerMode.SINGLE_SHOT)
          {
            if (VatDevice.CurrentOperatingState.IsRunning || VatDevice.CurrentOperatingState.IsStarting)
            {
              if (VarTrigger.DebugTriggerEvent == TriggerEvent.UpdateProgram)
              {
                ApplyJobStateDeleting();
                JobRemovingInProgess = true;
                m_RunningDebugModifyJob.Remove();
              }
            }
            else if (VatDevice.CurrentOperatingState.IsStoppedOrHalted)
            {
              if (VarTrigger.DebugTriggerEvent == TriggerEvent.StartProgram || VarTrigger.DebugTriggerEvent == TriggerEvent.RestartProgram)
              {
                ApplyJobStateDeleting();
                JobRemovingInProgess = true;
                m_RunningDebugModifyJob.Remove();
              }
              else if (VarTrigger.DebugTriggerEvent == TriggerEvent.UpdateProgram && ((m_RunningDebugModifyJob.JobState & JobState.Starting) > 0))
              {
                ApplyJobStateDeleting();
                JobRemovingInProgess = true;
                m_RunningDebugModifyJob.Remove();
              }
            }
          }
          else
          {
            ApplyJobStateDeleting();
            JobRemovingInProgess = true;
            m_RunningDebugModifyJob.Remove();
          }
        }
      }
    }

    /// <summary>
    /// Updates the job after the device has gone offline.
    /// </summary>
    /// <remarks>
    /// Only used by the VatService.
    /// </remarks>
    internal override void UpdateWhenGoneOffline()
    {
      //give the debug job the chance to remove itself from debug device
      Remove();

      //Unlock all VarLines in the ValueList list to allow deletion. 
      UnLockLinesAgainstDeletionAfterModifying(ValueList);

      CleanValueList();
      FireJobRemovedEvent();
      if (m_RunningDebugModifyJob != null)
      {
        m_RunningDebugModifyJob.Dispose();
        m_RunningDebugModifyJob = null;
      }

      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        if (m_RunningDebugStateJob != null)
        {
          m_RunningDebugStateJob.Dispose();
          m_RunningDebugStateJob = null;
        }

        if (m_RunningDebugModifyJobExtension != null)
        {
          m_RunningDebugModifyJobExtension.Dispose();
          m_RunningDebugModifyJobExtension = null;
        }
      }

      // All progress flags are reset, so a later Install is not blocked by an operation the device
      // will never answer.
      JobInstallationInProgress = false;
      JobRemovingInProgess = false;
      IsJobRunning = false;  

      //information OB1 not ready should be deleted
      Table.SpecialUpdateOfVarLinesAfterIdentChangedEvent();
    }

    /// <summary>
    /// Rebuilds the offline job if there was a change in any VarLine of the associated VarTable.
    /// If the current state of the job is running the job will be removed from device.
    /// </summary>
    internal override void RebuildOfflineJobInOnlineMode()
    {
      if (m_OfflineDebugModifyJob == null && m_OfflineDebugModifyJobExtension == null && m_OfflineDebugStateJob == null)
        return;

      // The lines currently in the job are saved once. RebuildOfflineJobInOfflineMode appends them
      // again after the device is back.
      if (m_OfflineValueListCheckedInOfflineMode == null || m_OfflineValueListCheckedInOfflineMode.Count == 0)
      {
        if (OfflineVarValues != null && OfflineVarValues.Count > 0)
          m_OfflineValueListCheckedInOfflineMode = new List<IVarLine>(OfflineVarValues);
      }

      // The old jobs are kept until the lines have been moved to the new jobs, and are disposed
      // only afterwards.
      IDebugModifyJob oldOfflineModifyJob = m_OfflineDebugModifyJob;
      IDebugModifyJob oldOfflineModifyJobExtension = null;
      IDebugStateJob oldOfflingStateJob = null;

      m_OfflineDebugModifyJob = null;
      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        oldOfflineModifyJobExtension = m_OfflineDebugModifyJobExtension;
        m_OfflineDebugModifyJobExtension = null;
        oldOfflingStateJob = m_OfflineDebugStateJob;
        m_OfflineDebugStateJob = null;
      }

      CreateOfflineDebugModifyJob();

      //do not remove line from modified and checked collision list
      FireJobLimitation = true;

      List<IVarLine> values = OfflineVarValues;
      OfflineVarValues = null;
      OfflineVarValues = new List<IVarLine>();

      if (values != null && values.Count > 0)
      {
        for (int i = 0, n = values.Count; i < n; ++i)
        {
          VarLine line = (VarLine)values[i];
          // Each line is detached from the old job before it is appended to the new one. Lines
          // that no longer fit lose their checked-for-job state instead of failing the rebuild.
          line.ModifyValue.DetachVarJob(false, SingleShot, false);
          if (AppendLineToOfflineJob(values[i]) == AppendJobResult.Ok)
            AddValueToOfflineValueList(values[i]);
          else
            line.ModifyValue.SetCheckedForJobToFalseAndRemoveValueFromList();
        }

        values.Clear();
        UpdateFailsafeCounterAfterRebuild();
      }

      //enable removing of line from modified and checked collision list
      FireJobLimitation = false;

      if (oldOfflineModifyJob != null)
        oldOfflineModifyJob.Dispose();

      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        if (oldOfflineModifyJobExtension != null)
          oldOfflineModifyJobExtension.Dispose();

        if (oldOfflingStateJob != null)
          oldOfflingStateJob.Dispose();
      }

    }

    /// <summary>
    /// The counter is recounted from the rebuilt list, because lines that failed to re-append are
    /// no longer in it.
    /// </summary>
    private void UpdateFailsafeCounterAfterRebuild()
    {
      m_NumberOfFailsafeOperands = 0;
      foreach (VarLine line in OfflineVarValues)
      {
        if (line.Address.IsFailsafeOperand)
        {
          m_NumberOfFailsafeOperands = m_NumberOfFailsafeOperands + 1;
        }
      }
    }

    internal override void RebuildOfflineJobInOfflineMode()
    {
      if (m_OfflineDebugModifyJob == null && m_OfflineDebugModifyJobExtension == null && m_OfflineDebugStateJob == null)
        return;
      
      //remove the job in the device if job is running
      if (JobRemovingInProgess)
      {
        //inform the client
        JobResultArgs jobResultArgs = new JobResultArgs();
        jobResultArgs.Result = JobResult.RemoveOk;

        if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
        {
          ++m_JobRemovedEventsReceived;
          // The count runs up to the number of installed jobs, as on a real RemoveOk.
          if (m_JobRemovedEventsReceived == m_NumOfInstalledModifyJobs)
          {
            CleanValueList();

            IsJobRunning = false;
            IsJobRemoved = true;
            m_JobRemovedEventsReceived = 0;
            FireClientNotification(jobResultArgs);

            if (m_RunningDebugModifyJob != null)
            {
              m_RunningDebugModifyJob.Dispose();
              m_RunningDebugModifyJob = null;
            }

            if (m_RunningDebugModifyJobExtension != null)
            {
              m_RunningDebugModifyJobExtension.Dispose();
              m_RunningDebugModifyJobExtension = null;
            }

            if (m_RunningDebugStateJob != null)
            {
              m_RunningDebugStateJob.Dispose();
              m_RunningDebugStateJob = null;
            }
          }
        }
        else
        {
          CleanValueList();

          FirstRunFinished = false;
          IsJobRunning = false;
          IsJobRemoved = true;
          FireClientNotification(jobResultArgs);

          if (m_RunningDebugModifyJob != null)
          {
            m_RunningDebugModifyJob.Dispose();
            m_RunningDebugModifyJob = null;
          }
        }

        //reset job removal flag to false when job is already removed
        JobInstallationInProgress = false;
        JobRemovingInProgess = false;
      }


      //basic rebuild
      IDebugModifyJob oldOfflineModifyJob = null;
      IDebugModifyJob oldOfflineModifyJobExtension = null;
      IDebugStateJob oldOfflineStateJob = null;

      oldOfflineModifyJob = m_OfflineDebugModifyJob;
      m_OfflineDebugModifyJob = null;
      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        oldOfflineModifyJobExtension = m_OfflineDebugModifyJobExtension;
        m_OfflineDebugModifyJobExtension = null;
        oldOfflineStateJob = m_OfflineDebugStateJob;
        m_OfflineDebugStateJob = null;
      }

      //create new offline modify job
      //will create a new MB 62 with action offline
      CreateOfflineDebugModifyJob();

      //enable removing of line from modified and checked collision list
      FireJobLimitation = false;

      //append variable values from OfflineVarValues to modify job
      List<IVarLine> values = OfflineVarValues;
      OfflineVarValues = null;
      OfflineVarValues = new List<IVarLine>();

      if (values != null && values.Count > 0)
      {
        for (int i = 0, n = values.Count; i < n; ++i)
        {
          VarLine line = (VarLine)values[i];
          bool retValue = line.ModifyValue.DetachVarJob(false, SingleShot, false);
          if (AppendLineToOfflineJob(values[i]) == AppendJobResult.Ok)
            AddValueToOfflineValueList(values[i]);
          else
            line.ModifyValue.SetCheckedForJobToFalseAndRemoveValueFromList();
        }

        values.Clear();
      }
      values = null;

      //append variable list collected offline to modifyjob
      if (m_OfflineValueListCheckedInOfflineMode != null && m_OfflineValueListCheckedInOfflineMode.Count > 0)
      {
        for (int i = 0, n = m_OfflineValueListCheckedInOfflineMode.Count; i < n; ++i)
        {
          VarLine line = (VarLine)m_OfflineValueListCheckedInOfflineMode[i];
          if (!OfflineVarValues.Contains(line))
          {
            if (line.ModifyValue != null)
              line.ModifyValue.DetachVarJob(false, false, false);

            AppendJobResult appendresult = AppendLineToOfflineJob(line);
            if (appendresult == AppendJobResult.Ok)
            {
              line.ModifyValue.SetCheckedForJobToTrueAndAddValueToList();
              AddValueToOfflineValueList(line);
              line.ModifyValue.AttachJob(this);
            }
            else
            {
              line.ModifyValue.SetCheckedForJobToFalseAndRemoveValueFromList();
              line.ModifyValue.AttachJob(null);
            }
          }
        }

        m_OfflineValueListCheckedInOfflineMode.Clear();
      }
      m_OfflineValueListCheckedInOfflineMode = null;

      //append variable list to modifyjob
      List<IVarLine> lines = VarLineListNotInJobPduSize;
      VarLineListNotInJobPduSize = null;
      VarLineListNotInJobPduSize = new List<IVarLine>();

      if (lines != null && lines.Count > 0)
      {
        for (int i = 0, n = lines.Count; i < n; ++i)
        {
          VarLine line = (VarLine)lines[i];
          IVarValueInternal lineValue = line.ModifyValue;
          // Only lines that are checked but not yet in a job are retried.
          if (!OfflineVarValues.Contains(line) && lineValue.Checked && !lineValue.CheckedForJob)
          {
            bool bRetValue = lineValue.DetachVarJob(false, false, false);
            AppendJobResult appendresult = AppendLineToOfflineJob(lineValue.Line);
            if (appendresult == AppendJobResult.Ok)
            {
              lineValue.SetCheckedForJobToTrueAndAddValueToList();
              AddValueToOfflineValueList(line);
              lineValue.AttachJob(this);
            }
            else
            {
              lineValue.SetCheckedForJobToFalseAndRemoveValueFromList();
              lineValue.AttachJob(null);
            }
          }
        }

        lines.Clear();
      }
      lines = null;

      //append variable list to modifyjob
      lines = VarLineListNotInJobCheckedCollision;
      VarLineListNotInJobCheckedCollision = null;
      VarLineListNotInJobCheckedCollision = new List<IVarLine>();

      if (lines != null && lines.Count > 0)
      {
        for (int i = 0, n = lines.Count; i < n; ++i)
        {
          VarLine line = (VarLine)lines[i];
          VarValue lineValue = (VarValue)line.ModifyValue;
          if (!OfflineVarValues.Contains(line) && lineValue.Checked && !lineValue.CheckedForJob)
          {
            bool bRetValue = lineValue.DetachVarJob(false, false, false);
            AppendJobResult appendresult = AppendLineToOfflineJob(line);
            if (appendresult == AppendJobResult.Ok)
            {
              lineValue.SetCheckedForJobToTrueAndAddValueToList();
              AddValueToOfflineValueList(line);
              lineValue.AttachJob(this);
            }
            else
            {
              lineValue.SetCheckedForJobToFalseAndRemoveValueFromList();
              lineValue.AttachJob(null);
            }
          }
        }

        lines.Clear();
      }
      lines = null;

      //append variable list to modifyjob
      lines = VarLineListNotInJobOnOfflineMismatch;
      VarLineListNotInJobOnOfflineMismatch = null;
      VarLineListNotInJobOnOfflineMismatch = new List<IVarLine>();

      if (lines != null && lines.Count > 0)
      {
        for (int i = 0, n = lines.Count; i < n; ++i)
        {
          VarLine line = (VarLine)lines[i];
          VarValue lineValue = (VarValue)line.ModifyValue;
          if (!OfflineVarValues.Contains(line) && lineValue.Checked && !lineValue.CheckedForJob)
          {
            bool bRetValue = lineValue.DetachVarJob(false, false, false);
            AppendJobResult appendresult = AppendLineToOfflineJob(line);
            if (appendresult == AppendJobResult.Ok)
            {
              lineValue.SetCheckedForJobToTrueAndAddValueToList();
              AddValueToOfflineValueList(line);
              lineValue.AttachJob(this);
            }
            else
            {
              lineValue.SetCheckedForJobToFalseAndRemoveValueFromList();
              lineValue.AttachJob(null);
            }
          }
        }

        lines.Clear();
      }
      lines = null;

      //dispose old jobs to remove the offline jobs from device
      oldOfflineModifyJob.Dispose();
      oldOfflineModifyJob = null;
      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        oldOfflineModifyJobExtension.Dispose();
        oldOfflineModifyJob = null;
        oldOfflineStateJob.Dispose();
        oldOfflineStateJob = null;
      }
    }

    internal override void RebuildOfflineJob()
    {
      if (m_OfflineDebugModifyJob == null && m_OfflineDebugModifyJobExtension == null && m_OfflineDebugStateJob == null)
        return;

      IDebugModifyJob oldOfflineModifyJob = null;
      IDebugModifyJob oldOfflineModifyJobExtension = null;
      IDebugStateJob oldOfflineStateJob = null;

      oldOfflineModifyJob = m_OfflineDebugModifyJob;
      m_OfflineDebugModifyJob = null;
      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        oldOfflineModifyJobExtension = m_OfflineDebugModifyJobExtension;
        m_OfflineDebugModifyJobExtension = null;
        oldOfflineStateJob = m_OfflineDebugStateJob;
        m_OfflineDebugStateJob = null;
      }
      //create new offline modify job
      //will create a new MB 52,62 or 72 with action offline
      CreateOfflineDebugModifyJob();

      //do not remove line from modified and checked collision list
      FireJobLimitation = true;

      //append variable values from OfflineVarValues to modify job
      List<IVarLine> values = OfflineVarValues;
      OfflineVarValues = null;
      OfflineVarValues = new List<IVarLine>();

      if (values != null && values.Count > 0)
      {
        for (int i = 0, n = values.Count; i < n; ++i)
        {
          VarLine line = (VarLine)values[i];
          line.ModifyValue.DetachVarJob(false, SingleShot, false);
          if (AppendLineToOfflineJob(values[i]) == AppendJobResult.Ok)
            AddValueToOfflineValueList(values[i]);
          else
            line.ModifyValue.SetCheckedForJobToFalseAndRemoveValueFromList();
        }

        values.Clear();
      }

      //dispose Basic mode missmatch collection if table was not disposed
      //and was in expert mode
      if (!Table.IsDisposed && Table.ExpertMode)
      {
        //now append ie. basic mode mismatch lines to job
        if (VarLineListNotInJobBasicModeMismatch != null && VarLineListNotInJobBasicModeMismatch.Count > 0)
        {
          for (int i = 0, n = VarLineListNotInJobBasicModeMismatch.Count; i < n; ++i)
          {
            VarLine line = (VarLine)VarLineListNotInJobBasicModeMismatch[i];
            VarValue lineValue = (VarValue)line.ModifyValue;
            if (!OfflineVarValues.Contains(line))
            {
              bool retValue = lineValue.DetachVarJob(false, false, false);
              AppendJobResult appendresult = AppendLineToOfflineJob(line);
              if (appendresult == AppendJobResult.Ok)
              {
                lineValue.SetCheckedForJobToTrueAndAddValueToList();
                AddValueToOfflineValueList(line);
                lineValue.AttachJob(this);
              }
              else
              {
                lineValue.SetCheckedForJobToFalseAndRemoveValueFromList();
                lineValue.AttachJob(null);
              }
            }
          }

          VarLineListNotInJobBasicModeMismatch.Clear();
        }
        VarLineListNotInJobBasicModeMismatch = null;
      }
      //enable removing of line from modified and checked collision list
      FireJobLimitation = false;

      if (oldOfflineModifyJob != null)
        oldOfflineModifyJob.Dispose();

      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        if (oldOfflineModifyJobExtension != null)
          oldOfflineModifyJobExtension.Dispose();

        if (oldOfflineStateJob != null)
          oldOfflineStateJob.Dispose();
      }
    }

    internal override void UpdateStartWaitTime(int newStartWaitTime)
    {
      // A new wait time takes effect only on the offline jobs. Running jobs keep their trigger
      // until they are rebuilt.
      this.JobStartWaitTime = newStartWaitTime;
      UpdateDebugJobTrigger();
    }

    protected override void OnDebugJobResultInternal(object resultObject, JobResultArgs debugJobResultArgs)
    {
      IDebugModifyJob resultDebugModifyJob = null;
      resultDebugModifyJob = resultObject as IDebugModifyJob;

      //its a modify job
      if (resultDebugModifyJob != null)
      {
        //update the state of the job
        UpdateJobState(debugJobResultArgs.Result);

        //if the job already exists on the device and has been installed,
        //then the result handler should return immediatelya
        if (!CheckStateAndJobResult(debugJobResultArgs.Result, resultDebugModifyJob))
          return;
      }
      switch (debugJobResultArgs.Result)
      {
        case JobResult.Ok:
          //fire the job result asyncer to let the client know that the job has been executed
          FireClientNotification(debugJobResultArgs);

          //after first execution reset the member to allow read
          FirstRunFinished = true;

          // Once-only trigger modes are removed by the device after one run. Local state is then
          // cleared so that the table can install the job again.
          switch (DebugTriggerMode)
          {
            case TriggerMode.MODIFY_ONCE:
            case TriggerMode.SINGLE_SHOT:
              //only for MODIFY_ONCE and SINGLE_SHOT set update parent
              if (VarTrigger.DebugTriggerEvent != default(TriggerEvent))
                UpdateInternalAfterExecution();

              if (SingleShot)
                DisposeSingleShot();

              JobInstallationInProgress = false;
              break;
          }
          break;
        case JobResult.InstallOk:
          {
            // InstallOk from the state job is ignored. Only the modify jobs drive the installation
            // sequence.
            if (resultObject is IDebugStateJob)
              return;

            //a new modify job has been installed (created) in the device
            //this is then not longer modified since it can be started or stopped now
            IsModified = false;
            IsJobRemoved = false;

            switch (DebugTriggerMode)
            {
              case TriggerMode.NORMAL:
                //before job is installed jobinstallation in progess is false
                //before job is executed you have to wait until ok event has been received
                if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
                {
                  // In the smart, non-plus mode each of the two offline modify jobs reports
                  // InstallOk on its own; only an event from a job that has reached the Added
                  // state counts and is appended to the state job. An event from a job not yet
                  // Added returns without counting.
                  if (m_OfflineDebugModifyJob != null && resultDebugModifyJob == m_OfflineDebugModifyJob)
                  {
                    if ((m_OfflineDebugModifyJob.JobState & JobState.Added) > 0)
                    {
                      m_OfflineDebugStateJob.AppendJob(m_OfflineDebugModifyJob);
                      m_JobInstalledEventsReceived++;
                    }
                    else
                    {
                      return;
                    }
                  }

                  if (m_OfflineDebugModifyJobExtension != null && resultDebugModifyJob == m_OfflineDebugModifyJobExtension)
                  {
                    if ((m_OfflineDebugModifyJobExtension.JobState & JobState.Added) > 0)
                    {
                      m_OfflineDebugStateJob.AppendJob(m_OfflineDebugModifyJobExtension);
                      m_JobInstalledEventsReceived++;
                    }
                    else
                    {
                      return;
                    }
                  }

                  // Installation is confirmed only once the number of counted InstallOk events
                  // equals m_NumOfInstalledModifyJobs. With 3 lines in the first job and 0 in the
                  // extension, Install set that number to 1, so a single event is enough.
                  if (m_JobInstalledEventsReceived == m_NumOfInstalledModifyJobs)
                  {
                    if (!ConfirmInstallation())
                      return;

                    JobInstallationInProgress = false;
                    m_JobInstalledEventsReceived = 0;
                    IsJobRemoved = false;

                    //after receiving both install ok (mb 62 and ext) - start MB 62
                    Start();
                  }
                  else
                    return;
                }
                else
                {
                  JobInstallationInProgress = false;
                  //wait until you receive install ok
                  if (m_OfflineDebugModifyJob != null && resultDebugModifyJob == m_OfflineDebugModifyJob)
                  {
                    if (((m_OfflineDebugModifyJob.JobState & JobState.Added) <= 0))
                      return;
                  }

                  // ConfirmInstallation moves the offline job to the running slot. If it fails,
                  // the handler returns without marking the job running.
                  if (!ConfirmInstallation())
                    return;

                  //if waitTime is bigger than zero we have to wait for the added event,
                  //since the job  cannot be executed when in a added state.
                  Start();
                }
                break;
              case TriggerMode.MODIFY_ONCE:
                {
                  if (m_OfflineDebugModifyJob != null && resultDebugModifyJob == m_OfflineDebugModifyJob)
                  {
                    if (((m_OfflineDebugModifyJob.JobState & JobState.Added) <= 0))
                      return;
                  }

                  if (!ConfirmInstallation())
                    return;

                  Start();
                  JobInstallationInProgress = false;
                }
                break;
              // SINGLE_SHOT and MODIFY_WRITECONTEXT are not started. The device executes the
              // installed job, and the Ok result finishes it.
              case TriggerMode.SINGLE_SHOT:
                {
                  if (!ConfirmInstallation())
                    return;
                  JobInstallationInProgress = false;
                }
                break;
              case TriggerMode.MODIFY_WRITECONTEXT:
                {
                  if (!ConfirmInstallation())
                    return;
                  JobInstallationInProgress = false;
                }
                break;
            }

            // The failsafe flag is taken over from the offline counter at the moment of
            // installation, because the job is now the running one.
            if (IsJobRemoved == false)
            {
              //remember if the running modify job may contain failsafe operands. If not it 
              //can be known safely at this time, because there was no PDU limit exceeded.
              m_RunningJobContainsFailsafeOperands = this.ContainsFailsafeOperand;

              IsJobRunning = true;
              FireClientNotification(debugJobResultArgs);
            }
            break;
          }
        case JobResult.StartOk:
          break;
        case JobResult.StopOk:
          //the running job is stopped
          IsJobRunning = false;
          break;
        case JobResult.RemoveOk:
          {
            // RemoveOk from the state job is ignored, so it is not counted as a removed modify
            // job.
            if (resultObject is IDebugStateJob)
              return;

            if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
            {
              ++m_JobRemovedEventsReceived;
              // Removal in the smart, non-plus mode completes only after every installed modify
              // job has reported RemoveOk. For example, with 2 installed jobs the first event only
              // increments the counter and the second one cleans up.
              if (m_JobRemovedEventsReceived == m_NumOfInstalledModifyJobs)
              {
                //Unlock all VarLines in the ValueList list to allow deletion after remove job. 
                UnLockLinesAgainstDeletionAfterModifying(ValueList);

                CleanValueList();
                IsJobRunning = false;
                IsJobRemoved = true;
                m_JobRemovedEventsReceived = 0;
                FireClientNotification(debugJobResultArgs);

                m_RunningDebugModifyJob.Dispose();
                m_RunningDebugModifyJob = null;

                m_RunningDebugModifyJobExtension.Dispose();
                m_RunningDebugModifyJobExtension = null;

                m_RunningDebugStateJob.Dispose();
                m_RunningDebugStateJob = null;
              }
            }
            else
            {
              //Unlock all VarLines in the ValueList list to allow deletion after remove job. 
              UnLockLinesAgainstDeletionAfterModifying(ValueList);

              CleanValueList();

              FirstRunFinished = false;
              IsJobRunning = false;
              IsJobRemoved = true;
              FireClientNotification(debugJobResultArgs);

              if (m_RunningDebugModifyJob != null)
              {
                m_RunningDebugModifyJob.Dispose();
                m_RunningDebugModifyJob = null;
              }
            }

            //mainly used for single shot mode
            m_RunningJobContainsFailsafeOperands = false;

            //reset job removal flag to false when job is already removed
            JobInstallationInProgress = false;
            JobRemovingInProgess = false;

            // corrupted OnlineOffineStateFresh icons 
            Table.SpecialUpdateOfVarLinesAfterIdentChangedEvent();

            //update in background the running job
            RebuildOfflineJob();
            break;
          }
        case JobResult.Error:
          {
            //clean job only if it is not legitimation cancelled
            if (debugJobResultArgs.ErrorMessage.MessageNumber == 225)
            {
              m_LegitimationCanceled = true;

              //stop counting job removed events
              if (JobRemovingInProgess)
              {
                // While a removal is in progress after a legitimation cancel, the running jobs
                // stay in place. Only the removing flag is reset and the client is notified, so
                // removal can be tried again.
                JobRemovingInProgess = false;
                FireClientNotification(debugJobResultArgs);

                return;
              }
            }

            CleanModifyJobOnError();
            FireClientNotification(debugJobResultArgs);

            //reset job installation or removal flag to false
            JobInstallationInProgress = false;
            JobRemovingInProgess = false;

            //update in background the running job
            RebuildOfflineJob();

            switch (DebugTriggerMode)
            {
              case TriggerMode.MODIFY_ONCE:
              case TriggerMode.SINGLE_SHOT:
                //only for MODIFY_ONCE and SINGLE_SHOT set update parent
                if (VarTrigger.DebugTriggerEvent != default(TriggerEvent))
                  UpdateInternalAfterExecution();

                if (SingleShot)
                  DisposeSingleShot();

                //unlock job for install
                JobInstallationInProgress = false;
                break;
            }
          }
          break;
      }
    }
    #endregion

    #region VarJob overrides
    /// <summary>
    /// Disposes all resources.
    /// </summary>
    protected override void Dispose(bool cleanManagedResources)
    {
      try
      {
        // According to contract, Remove must be called before
        //call removal of the job, it decides if the job has already been installed
        Remove();

        CleanValueList();
        FireJobRemovedEvent();

        if (m_RunningDebugModifyJob != null)
        {
          m_RunningDebugModifyJob.Dispose();
          m_RunningDebugModifyJob = null;
        }

        if (m_RunningDebugModifyJobExtension != null)
        {
          m_RunningDebugModifyJobExtension.Dispose();
          m_RunningDebugModifyJobExtension = null;
        }

        if (m_OfflineDebugModifyJob != null)
        {
          m_OfflineDebugModifyJob.Dispose();
          m_OfflineDebugModifyJob = null;
        }

        if (m_OfflineDebugModifyJobExtension != null)
        {
          m_OfflineDebugModifyJobExtension.Dispose();
          m_OfflineDebugModifyJobExtension = null;
        }

        if (m_OfflineDebugStateJob != null)
        {
          m_OfflineDebugStateJob.Dispose();
          m_OfflineDebugStateJob = null;
        }

        if (m_RunningDebugStateJob != null)
        {
          m_RunningDebugStateJob.Dispose();
          m_RunningDebugStateJob = null;
        }

        // The counters are reset, so that results arriving late after disposal do not match an
        // install or remove count.
        m_IsTriggerSmart = false;
        m_JobRemovedEventsReceived = 0;
        m_NumOfInstalledModifyJobs = 0;
      }
      finally
      {
        base.Dispose(cleanManagedResources);
      }
    }
    #endregion

    #region helper methods

    /// <summary>
    /// Creates an offline modify job (no trigger, no variable values).
    /// </summary>
    private bool CreateOfflineDebugModifyJob()
    {
      // The first modify job is always created. In the smart, non-plus mode a second modify job
      // and a runtime state job are created as well. If any creation fails, the method returns
      // false and leaves any jobs already created in place.
      m_OfflineDebugModifyJob = DebugDevice.CreateJob(GetDebugJobType(VarJobType)) as IDebugModifyJob;
      if (m_OfflineDebugModifyJob == null)
        return false;

      m_OfflineDebugModifyJob.JobResultAsync += DebugJobResultAsync;

      //offline modify jobs are always not smart and single shot or cyclic fixed frequency
      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        m_OfflineDebugModifyJob.Trigger.Event = TriggerEvent.StartProgram;
        m_OfflineDebugModifyJob.Trigger.SetMode(TriggerMode.NORMAL, JobStartWaitTime);

        m_OfflineDebugModifyJobExtension = DebugDevice.CreateJob(GetDebugJobType(VarJobType)) as IDebugModifyJob;
        if (m_OfflineDebugModifyJobExtension == null)
          return false;

        m_OfflineDebugModifyJobExtension.JobResultAsync += DebugJobResultAsync;
        m_OfflineDebugModifyJobExtension.Trigger.Event = TriggerEvent.RestartProgram;
        m_OfflineDebugModifyJobExtension.Trigger.SetMode(TriggerMode.NORMAL, JobStartWaitTime);

        m_OfflineDebugStateJob = DebugDevice.CreateJob(JobType.DbJobRuntimeState) as IDebugStateJob;
        if (m_OfflineDebugStateJob == null)
          return false;

        m_OfflineDebugStateJob.JobResultAsync += DebugJobResultAsync;
      }
      else
      {
        m_OfflineDebugModifyJob.Trigger.Event = VarTrigger.DebugTriggerEvent;
        m_OfflineDebugModifyJob.Trigger.SetMode(VarTrigger.DebugTriggerMode, JobStartWaitTime);
      }

      return true;
    }

    private AppendJobResult AppendLineToOfflineJob(IVarLine line)
    {
      AppendJobResult result = AppendJobResult.InvalidAddress;

      if (line == null)
        return result;

      VarAddress address = line.Address as VarAddress;
      if (address == null || address.DebugDataAddress == null)
        return result;

      //check if the device can job at all and if the type of the job is supported by the device
      if (!(VatDevice.CanJob(GetDebugJobType(VarJobType))))
        return result;

      if (!address.CanUseInOnlineJobs)
      {
        AddLineToVarLineListNotInJobOnOfflineMissmatch(line);
        return result;
      }

      switch (address.IsFitFor(this.VarJobType))
      {
        // These limitations reject the line without recording it in any not-in-job list, so a
        // later rebuild does not pick it up again.
        case CounterArgument.BasicModeExtendedDataBlockOffsetLimitation:
        case CounterArgument.CheckedModificationBasicModeDataLimitation:
        case CounterArgument.ModifyBasicModeDataLimitation:
        case CounterArgument.ModifyCheckedAccessSizeDefinitionOverflow:
        case CounterArgument.ModifyAccessSizeDefinitionOverflow:
        case CounterArgument.InterfaceMemberSymbolic:
        case CounterArgument.PlaceholderResolution:
          return AppendJobResult.InvalidAddress;
        // A basic mode range mismatch is remembered. RebuildOfflineJob appends such lines again
        // once the table is in expert mode.
        case CounterArgument.ModifyBasicModeOperandRangeMismatch:
          {
            AddLineToVarLineListNotInJobBasicModeMismatch(line);
            return AppendJobResult.InvalidAddress;
          }
        case CounterArgument.AddressError:
        case CounterArgument.InvalidAddress:
          // Address errors are reported as a checked collision, not as an invalid address, so
          // callers treat them like a collision.
          return AppendJobResult.ModifyCheckedCollision;
        case CounterArgument.Ok:
        default:
          break;
      }

      VarValue value = line.GetValue(VarJobType) as VarValue;
      // Only valid, checked values are appended; I/O operands are never modified by this job.
      if (value == null || !value.IsValid || !value.Checked)
        return result;

      //ignore real i/os for modify lines
      if (OperandRange.IO == address.Range)
        return result;

      IDebugValue debugValue = null;

      //use user value for modify
      //in force mode use forcevalue from debug object
      debugValue = value.GetDebugValue(false);

      if (debugValue == null)
        return result;

      ModifyCollision[] collisionInfos = null;

      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        //append other modify jobs for mb DBST
        switch (address.Range)
        {
          case OperandRange.DB:
            result = m_OfflineDebugModifyJob.Append(address.DebugDataAddress, debugValue, out  collisionInfos);
            break;
          case OperandRange.Q:
          case OperandRange.DBX:
          default:
            result = m_OfflineDebugModifyJobExtension.Append(address.DebugDataAddress, debugValue, out  collisionInfos);
            break;
        }
      }
      else
      {
        //apply single shot value to modify job
        result = m_OfflineDebugModifyJob.Append(address.DebugDataAddress, (this.SingleShot) ? value.DebugUserValueSingleShot : debugValue, out collisionInfos);
      }
      value.AppendJobResult = result;

      switch (result)
      {
        case AppendJobResult.Ok:
          //add the line
          //do not attach single shot jobs
          if (!SingleShot)
            value.AttachJob(this);

          //every table entry change should be recognized 
          IsModified = true;

          break;
        case AppendJobResult.PduOverload:
          AddLineToVarLineListNotInJobPduSize(line);
          // A line that does not fit the PDU is parked and the limitation is reported; the job
          // itself stays valid.
          FireJobLimitationExceeded(line);
          break;
        case AppendJobResult.ModifyCheckedCollision:
          AddLineToVarLineListNotInJobCheckedCollision(line);
          UpdateModifyCheckedCollisions(line, collisionInfos);
          break;
        default:
          StringBuilder sb = new StringBuilder();
          sb.Append("Exception while adding the address ").Append(address);
          sb.Append(" and value ").Append(value.JobValue);
          sb.Append(" to the Job ").Append(value.Job.ToString()).Append(".");
          sb.Append("The AppendJobResult " + result.ToString() + " is not known by the VatService.");
          throw new VatServiceException(sb.ToString());

        // These results are tolerated without an exception. Every result that has no case of its
        // own falls to the default branch above and throws.
        case AppendJobResult.InstructionNotSupported:
        case AppendJobResult.InvalidAddress:
          collisionInfos = null;
          // No job type specific action
          break;
      }

      return result;
    }

    /// <summary>
    /// Changes all debug jobs generated by the {IVarLine}s of the old offline job to running debug jobs.
    /// </summary>
    /// <returns></returns>
    private bool OfflineJobToRunningJob()
    {
      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        if (m_OfflineDebugModifyJob == null || m_OfflineDebugModifyJobExtension == null || m_OfflineDebugStateJob == null)
          return false;

        //check if running job == null; for safety reasons
        if (m_RunningDebugModifyJob != null || m_RunningDebugModifyJobExtension != null || m_RunningDebugStateJob != null)
          return false;

        // The current offline jobs become the running jobs, and fresh offline jobs are created and
        // refilled with the same lines. This lets the table keep collecting changes while the
        // device executes the installed jobs. The method refuses to run if any running job still
        // exists.
        m_RunningDebugModifyJob = m_OfflineDebugModifyJob;
        m_RunningDebugModifyJobExtension = m_OfflineDebugModifyJobExtension;
        m_RunningDebugStateJob = m_OfflineDebugStateJob;

        m_OfflineDebugModifyJob = null;
        m_OfflineDebugModifyJobExtension = null;
        m_OfflineDebugStateJob = null;

        if (!CreateOfflineDebugModifyJob())
          return false;

        for (int i = 0, n = OfflineVarValues.Count; i < n; ++i)
        {
          VarLine line = (VarLine)OfflineVarValues[i];
          line.ModifyValue.UserValueToJobValue();
          AppendLineToOfflineJob(OfflineVarValues[i]);
        }
        // ValueList is a copy of the lines that were handed to the device. Later results unlock
        // and clean those lines, not the live offline list.
        ValueList = new List<IVarLine>(OfflineVarValues);
      }
      else
      {
        if (m_OfflineDebugModifyJob == null)
          return false;

        //check if running job == null; for safety reasons
        if (m_RunningDebugModifyJob != null)
          return false;

        m_RunningDebugModifyJob = m_OfflineDebugModifyJob;
        m_OfflineDebugModifyJob = null;

        if (!CreateOfflineDebugModifyJob())
          return false;

        for (int i = 0, n = OfflineVarValues.Count; i < n; ++i)
        {
          VarLine line = (VarLine)OfflineVarValues[i];
          // Single shot values are not appended to the new offline job, so that job starts empty
          // for the next shot.
          if (this.SingleShot)
            line.ModifyValue.UserValueToJobValueSingleShot();
          else
          {
            line.ModifyValue.UserValueToJobValue();
            AppendLineToOfflineJob(OfflineVarValues[i]);
          }
        }
        ValueList = new List<IVarLine>(OfflineVarValues);
      }

      return true;
    }

    private void UpdateDebugJobTrigger()
    {
      if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
      {
        if (m_OfflineDebugModifyJob != null)
        {
          m_OfflineDebugModifyJob.Trigger.Event = TriggerEvent.StartProgram;
          m_OfflineDebugModifyJob.Trigger.SetMode(TriggerMode.NORMAL, JobStartWaitTime);
        }

        if (m_OfflineDebugModifyJobExtension != null)
        {
          m_OfflineDebugModifyJobExtension.Trigger.Event = TriggerEvent.RestartProgram;
          m_OfflineDebugModifyJobExtension.Trigger.SetMode(TriggerMode.NORMAL, JobStartWaitTime);
        }
      }
      else if (m_OfflineDebugModifyJob != null)
      {
        m_OfflineDebugModifyJob.Trigger.Event = VarTrigger.DebugTriggerEvent;
        m_OfflineDebugModifyJob.Trigger.SetMode(VarTrigger.DebugTriggerMode, JobStartWaitTime);
      }
    }

    /// <summary>
    /// Removes all running debug jobs and resets single shot flag for linecomponents.
    /// </summary>
    private void DisposeSingleShot()
    {
      //Unlock all VarLines in the ValueList list to allow deletion after SingleShot. 
      UnLockLinesAgainstDeletionAfterModifying(ValueList);

      //remove old SINGLE_SHOT jobValues
      if (ValueList != null)
      {
        // The single shot values are dropped from every line that took part, and both running and
        // offline jobs are disposed. The next Append therefore recreates a fresh offline job.
        for (int i = 0, n = ValueList.Count; i < n; ++i)
        {
          VarLine line = (VarLine)ValueList[i];
          if (line != null && line.ModifyValue != null)
            line.ModifyValue.RemoveDebugValueSingleShot();
        }
        ValueList.Clear();
      }

      if (OfflineVarValues != null)
      {
        OfflineVarValues.Clear();
      }

      if (m_RunningDebugModifyJob != null)
      {
        m_RunningDebugModifyJob.Dispose();
        m_RunningDebugModifyJob = null;
      }

      if (m_OfflineDebugModifyJob != null)
      {
        m_OfflineDebugModifyJob.Dispose();
        m_OfflineDebugModifyJob = null;
      }

      //distribute state events singleshot mode
      IsJobRunning = false;
      IsJobRemoved = true;

      ApplyJobStateDeleted();
    }

    private void UpdateModifyCheckedCollisions(IVarLine line, ModifyCollision[] modifyCollisions)
    {
      if (line == null)
        return;

      VarAddress address = (VarAddress)line.Address;
      if (address == null || address.DebugDataAddress == null)
        return;

      ((VatCollisionHandler)address.ModifyCheckedCollisions).UpdateCollisions(modifyCollisions);
    }

    /// <summary>
    /// Perform the necessary updates after successful execution of the job.
    /// </summary>
    private void UpdateInternalAfterExecution()
    {
      //Unlock all VarLines in the ValueList list to allow deletion after modifed. 
      UnLockLinesAgainstDeletionAfterModifying(ValueList);

      if (ValueList != null)
      {
        // The lines are marked as no longer in a job, because the device removed the job itself
        // after it ran once.
        for (int i = 0, n = ValueList.Count; i < n; i = i + 1)
        {
          VarLine line = (VarLine)ValueList[i];
          if (line != null && line.ModifyValue != null)
            line.ModifyValue.IsInJob = false;
        }
        ValueList.Clear();
      }

      //clear currently running debug job since it is removed automatically by the device
      //after the job for one execution has been executed
      if (m_RunningDebugModifyJob != null)
      {
        m_RunningDebugModifyJob.Dispose();
        m_RunningDebugModifyJob = null;
      }

      //distribute state events for all values, send modify static event from vartable to all vars after
      //successful execution
      IsJobRunning = false;
      IsJobRemoved = true;

      Table.VerifyModifyStatus();
    }

    private void CleanModifyJobOnError()
    {
      if (m_RunningDebugModifyJob != null)
      {
        m_RunningDebugModifyJob.Dispose();
        m_RunningDebugModifyJob = null;
      }

      if (m_RunningDebugModifyJobExtension != null)
      {
        m_RunningDebugModifyJobExtension.Dispose();
        m_RunningDebugModifyJobExtension = null;
      }

      if (m_RunningDebugStateJob != null)
      {
        m_RunningDebugStateJob.Dispose();
        m_RunningDebugStateJob = null;
      }

      //Unlock all VarLines in the ValueList list to allow deletion. 
      UnLockLinesAgainstDeletionAfterModifying(OfflineVarValues);

      CleanValueList();
      IsJobRunning = false;
      IsJobRemoved = true;
      m_JobRemovedEventsReceived = 0;
      m_NumOfInstalledModifyJobs = 0;
      m_RunningJobContainsFailsafeOperands = false;
    }

    private bool ConfirmInstallation()
    {
      // Reads stay blocked until the first Ok result of the newly installed job.
      FirstRunFinished = false;
      this.IsModified = false;

      return OfflineJobToRunningJob();
    }

    /// <summary>
    /// Locks all VarLines in the list list against deletion. It is to be used while modifying VarLines collected in the OfflineVarValues list of a trigger job.
    /// </summary>
    /// <param name="list">The List of VarLines to be locked against deletion.</param>
    private void LockLinesAgainstDeletionWhileModifying(List<IVarLine> list)
    {
      if (list == null)
        return;

      if (list.Count == 0)
        return;

      for (int i = 0; i < list.Count; i++)
      {
        VarLine line = (VarLine)list[i];

        // Disposed lines and lines being deleted are skipped. The unlock loop below skips the same
        // lines, so lock and unlock stay balanced for those.
        if (line != null && !(line.IsDisposed) && !(line.IsDeleting))
        {
          line.LockAgainstDeletion();
        }
      }
    }

    /// <summary>
    /// Unlocks all VarLines in the list list, served in the result of a trigger job to allow their deletion.
    /// </summary>
    /// <param name="list">The List of VarLines to be unlocked.</param>
    private void UnLockLinesAgainstDeletionAfterModifying(List<IVarLine> list)
    {
      if (list == null)
        return;

      if (list.Count == 0)
        return;

      for (int i = 0; i < list.Count; i++)
      {
        VarLine line = (VarLine)list[i];

        if (line != null && !(line.IsDisposed) && !(line.IsDeleting))
        {
          line.UnLockAgainstDeletion();
        }
      }
    }

    #endregion

  }
}
