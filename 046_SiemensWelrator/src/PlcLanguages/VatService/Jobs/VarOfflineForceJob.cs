using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using PLInterfacePLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using PLDebugTIA=Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using IVatDeviceInternal = Siemens.Welrator.Lang.VatService.Businesslogic.Device.IVatDeviceInternal;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
  /// <summary>
  /// This class executes a VarForceJob by offline connection to the PLC instance.
  /// </summary>
  internal class VarOfflineForceJob : VarJobBase, IVarOfflineForceJob, IVarOfflineForceJobInternal
  {
    #region fields
    /// <summary>
    /// instance of <code>IVarForceJob</code> which is the online job/counterpart of this <code>VarOfflineForceJob</code>
    /// </summary>
    private IVarForceJob m_VarForceJob;

    /// <summary>
    /// instance of the debugjob
    /// </summary>
    private PLInterfacePLDebug.IDebugModifyJob m_OfflineDebugForceJob = null;

    /// <summary>
    /// contains the copy of the debug values from m_VarForceJob and the assigned line
    /// </summary>
    private Dictionary<IVarValue, PLInterfacePLDebug.IDebugValue> m_ForceJobOfflineValueList = null;

    /// <summary>
    /// variable lines, are used in the "AddedVarLines" property of this class
    /// </summary>
    private List<IVarLine> m_AddedVarLines;

    /// <summary>
    /// variable lines, are used in the "ChangedVarLines" property of this class
    /// </summary>
    private List<IVarLine> m_ChangedVarLines;

    // variable lines, which are to transfer to jobs on changing online to offline mode
    private List<IVarLine> m_OfflineValueListCheckedInOfflineMode;

    /// <summary>
    /// list of lines, which are not available in the job, but the process image of the CPU is still active and therefore no force have to be applied
    /// </summary>
    private List<IVarLine> m_VarLineListNotInJobCannotForceProcessImage;
    #endregion fields

    #region properties
    /// <summary>
    /// VarForceJob in which this offline force jobs was created
    /// </summary>
    public IVarForceJob VarForceJob
    {
      get
      {
        return m_VarForceJob;
      }
      set
      {
        // The online job can only be set once; later assignments, including null, are ignored.
        if (m_VarForceJob == null)
        {
          m_VarForceJob = value;
        }
      }
    }

    /// <summary>
    /// the IVarLine-objects, which are added since the last place in Step7 was done
    /// </summary>
    public List<IVarLine> AddedVarLines
    {
      get
      {
        return m_AddedVarLines;
      }
    }

    /// <summary>
    /// the IVarLine-objects, which are changed since the last place in Step7 was done
    /// </summary>
    public List<IVarLine> ChangedVarLines
    {
      get
      {
        return m_ChangedVarLines;
      }
    }

    /// <summary>
    /// Returns a reference to the debug force job object.
    /// </summary>
    internal PLInterfacePLDebug.IDebugModifyJob OfflineDebugForceJob
    {
      get
      {
        return m_OfflineDebugForceJob;
      }
    }

    /// <summary>
    /// a list of varlines wich are not inside the debug job, but should use standardized force handling (e.g. CannotForceProcessImage)
    /// </summary>
    internal List<IVarLine> VarLineListNotInJobCannotForceProcessImage
    {
      get
      {
        return m_VarLineListNotInJobCannotForceProcessImage; 
      }
      set
      {
        m_VarLineListNotInJobCannotForceProcessImage = value;
      }
    }

    #endregion properties
    #region constructors

    /// <summary>
    /// Constructor for the VarOfflineForceJob instance
    /// </summary>
    /// <param name="varTable">
    /// IVarTable this job belongs to
    /// </param>
    /// <param name="vatDevice">
    /// Device on which the job has to be executed
    /// </param>
    /// <param name="varForceJob">
    /// online force job this offline job belongs to
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// if varForceJob is null
    /// </exception>
    /// <exception cref="VatServiceException">
    /// if the debug job cannot be created
    /// </exception>
    public VarOfflineForceJob(IVarTableInternal varTable, IVatDeviceInternal vatDevice, IVarForceJob varForceJob)
          : base(varTable, vatDevice, PLDebugTIA.VatJob.Force)
    {
      if (varForceJob == null)
      {
        throw new ArgumentNullException("varForceJob");
      }
      m_AddedVarLines = new List<IVarLine>();
      m_ChangedVarLines = new List<IVarLine>();
      m_VarForceJob = varForceJob;

      GetOfflineDebugForceJob();
    }
    #endregion constructors

    #region methods
    #region internal methods

    /// <summary>
    /// Will validate the passed line if the force values have been changed and if so will 
    /// rebuild the offline jobs.
    /// </summary>
    /// <param name="line">
    /// The line whose force values might have been changed.
    /// </param> 
    internal void UpdateOfflineForceJob(IVarLine line)
    {
      if(line == null)
        return;
      VarValue forceValue = (VarValue)line.ForceValue;
      if (forceValue == null)
      {
        return;
      }
      RebuildVarOfflineForceJob();
    }

    /// <summary>
    /// Appends a specific IDebugValue to the offline DebugJob and all references
    /// to VarLines.
    /// </summary>
    /// <param name="line">
    /// required, the IVarLine-Object, which have to be integrate into the collection of the <code>IVarLine</code>s, 
    /// the debug value with the corresponding address could be inizidlize with the valid value
    /// </param>
    /// <returns>
    /// <code>AppendJobResult</code> value, which indicates the result of appending this line to the job
    /// </returns>
    public PLInterfacePLDebug.AppendJobResult Append(IVarLine line)
    {
      PLInterfacePLDebug.AppendJobResult appendJobResult = PLInterfacePLDebug.AppendJobResult.Failed;

      if (line == null)
      {
        return appendJobResult;
      }

      if (m_OfflineDebugForceJob == null)
      {
        return appendJobResult;
      }

      // variable is already in offline force job
      if (OfflineVarValues.Contains(line))
      {
        return PLInterfacePLDebug.AppendJobResult.OK;
      }

      appendJobResult = AppendLineToOfflineJob(line);
      if (appendJobResult == PLInterfacePLDebug.AppendJobResult.OK)
      {
        AddValueToOfflineValueList(line);

        // A line without a referenced line is new compared with the running job; a line with one
        // is a change of an existing force.
        if (line.ReferencedLine == null)
        {
          AddLineToAddedVarLines(line);
        }
        else
        {
          AddLineToChangedVarLines(line);
        }

        // IsModified is true exactly while the added or changed lists are not empty, or when no
        // online job is set.
        IsModified = DiffersFromRunningForceJob();
        
      }      
      return appendJobResult;
    }

    /// <summary>
    /// removes the line from the indikated offline VarForceJob.
    /// </summary>
    /// <param name="line">
    /// line, which should remove from this <code>IVarOfflineForceJob</code>
    /// </param>
    /// <param name="ignoreCheckedProperty">
    /// this boolean value indicates, if you want to remove the line independed of the current check mark
    /// </param>
    /// <returns>
    /// transactionsucces of removing the given IVarLine from the job (true - succsessfull, false - not).
    /// </returns>
    public bool RemoveLine(IVarLine line, bool ignoreCheckedProperty)
    {
      if (line == null)
      {
        return false;
      }

      // Unless ignoreCheckedProperty is set, a value that is still checked keeps the line in the
      // job and the method returns false without changing anything.
      VarValue val = line.GetValue(VarJobType) as VarValue;
      if ((!ignoreCheckedProperty) && val != null)
      {
        if (val.Checked)
        {
          return false;
        }
      }

      // remove line from VarLineListNotInJobCannotForceProcessImage
      if (VarLineListNotInJobCannotForceProcessImage != null)
      {
        if (VarLineListNotInJobCannotForceProcessImage.Contains(line))
        {
          VarLineListNotInJobCannotForceProcessImage.Remove(line);
        }
      }

      // remove line from OfflineValueListCheckedInOfflineMode
      if (m_OfflineValueListCheckedInOfflineMode != null)
      {
        if (m_OfflineValueListCheckedInOfflineMode.Contains(line))
        {
          m_OfflineValueListCheckedInOfflineMode.Remove(line);
        }
      }

      // Lines that never made it into the job are only dropped from the retry lists; lines in the
      // job must first be detached from the debug job.
      if (!OfflineVarValues.Contains(line))
      {
        if (VarLineListNotInJobPduSize != null)
        {
          if (VarLineListNotInJobPduSize.Contains(line))
          {
            VarLineListNotInJobPduSize.Remove(line);
          }
        }

        if (VarLineListNotInJobCheckedCollision != null)
        {
          if (VarLineListNotInJobCheckedCollision.Contains(line))
          {
            VarLineListNotInJobCheckedCollision.Remove(line);
          }
        }
      }
      else
      {
        // If the detach fails the line stays in every list and false is returned; the other lists
        // above have already been cleaned by then.
        if (ignoreCheckedProperty)
        {
          if (!val.DetachVarJob(false, false,true))
          {
            return false;
          }
        }
        else
        {
          if (!val.DetachVarJob(false))
          {
            return false;
          }
        }
        OfflineVarValues.Remove(line);


        // Removing a line that exists in the running job is itself a change, so it goes to the
        // changed list, while a purely new line just disappears from the added list.
        if (line.ReferencedLine == null)
        {
          RemoveLineFromAddedVarLines(line);
        }
        else
        {
          AddLineToChangedVarLines(line);
        }

      }

      // remove line from list added VarLines
      if (m_AddedVarLines != null)
      {
        if (m_AddedVarLines.Contains(line))
        {
          m_AddedVarLines.Remove(line);
        }
      }

      // remove line from list changed VarLines
      if (m_ChangedVarLines != null)
      {
        if (m_ChangedVarLines.Contains(line))
        {
          // A changed line is only dropped from the changed list while its symbol is being deleted
          // or deleted; otherwise its removal has to stay visible as a change.
          if (((VarLine)line).IsDeleting || ((VarLine)line).IsDeleting || ((VarLine)line).IsDeleted)
          {
            // symbol wird gelöscht
            m_ChangedVarLines.Remove(line);
          }
        }
      }

      // remove line from changed VarLines in OfflineMode
      if (m_OfflineValueListCheckedInOfflineMode != null)
      {
        if (m_OfflineValueListCheckedInOfflineMode.Contains(line))
        {
          if (((VarLine)line).IsDeleting || ((VarLine)line).IsDeleting || ((VarLine)line).IsDeleted)
          {
            // symbol wird gelöscht
            m_OfflineValueListCheckedInOfflineMode.Remove(line);
          }
        }
      }

      // Collision entries of the address are cleared whatever path was taken, so stale collisions
      // do not outlive the line.
      RemoveForceCheckedCollisions(line);
      IsModified = DiffersFromRunningForceJob();

      return true;
    }

    /// <summary>
    /// Installs this job as running force job
    /// </summary>
    internal void InstallAsRunningForceJob()
    {
      // Installing hands this whole job to the online job; CleanUpAfterInstallation is meant to
      // run afterwards so the added/changed lists match the new running job.
      m_VarForceJob.Install(this);
    }

    /// <summary>
    /// Cleans up after job installation
    /// </summary>
    public void CleanUpAfterInstallation()
    {
      if (m_AddedVarLines != null)
      {
        if (m_AddedVarLines.Count > 0)
        {
          m_AddedVarLines.Clear();
        } 
      } 

      if (m_ChangedVarLines != null)
      {
        if (m_ChangedVarLines.Count > 0)
        {
          m_ChangedVarLines.Clear();
        }
      }
    }

    /// <summary>
    /// used to apply forces with checked collisions and got PduSize Exception
    /// </summary>
    internal override void ApplyCheckedCollisionsAndPduSize()
    {
      if (VarLineListNotInJobCheckedCollision != null)
      {
        if (VarLineListNotInJobCheckedCollision.Count > 0)
        {
          // The retry list is swapped out and set to null before retrying, because
          // AppendLineToOfflineJob may add the same lines back to a new list; iterating the old
          // list while it grows would never terminate or would throw.
          List<IVarLine> tempListCheckedCollision = VarLineListNotInJobCheckedCollision;
          VarLineListNotInJobCheckedCollision = null;
          // Return values are ignored; a line that fails again lands in the newly created list and
          // is retried on the next call.
          for (int i = 0; i < tempListCheckedCollision.Count; i++)
          {
            // try to append checked collision to offline force jobs
            AppendLineToOfflineJob(tempListCheckedCollision[i]);
          }
          tempListCheckedCollision = null;
        }
      }

      if (VarLineListNotInJobPduSize != null)
      {
        if (VarLineListNotInJobPduSize.Count > 0)
        {
          // preterd force job can't be applied because of exceeding PduSize
          // here we have to try to apply all those force jobs again
          // store list temporary
          List<IVarLine> tempListPduSize = VarLineListNotInJobPduSize;

          // there can be the same set PduSize exception again. Thus we create a new list.
          // we don't want to handle MaxJobSizeExceeded in recursive order.
          VarLineListNotInJobPduSize = null;

          // try to append pdu size exceeding to offline force jobs
          for (int i = 0; i < tempListPduSize.Count; i++)
          {
            AppendLineToOfflineJob(tempListPduSize[i]);
          }

          tempListPduSize = null;
        }
      }
    }

    /// <summary>
    /// used to try to put stardardized forced lines into the job again,
    /// could be used if there forced debug value was killed by a collision
    /// </summary>
    internal void ApplyStandardizedForceHandling()
    {
      if (VarLineListNotInJobCannotForceProcessImage != null)
      {
        if (VarLineListNotInJobCannotForceProcessImage.Count > 0)
        {
          // store list temporary
          List<IVarLine> tempListVarLineList = VarLineListNotInJobCannotForceProcessImage;

          // new list
          VarLineListNotInJobCannotForceProcessImage = null;

          // try to append to offline force jobs
          for (int i = 0; i < tempListVarLineList.Count; i++)
          {
            AppendLineToOfflineJob(tempListVarLineList[i]);
          }
        }
      }
    }

    /// <summary>
    /// Builds OfflineValueListCheckedInOfflinelMode and starts Rebuild
    /// </summary>
    internal override void RebuildOfflineJobInOnlineMode()
    {
      // The list of lines checked in offline mode is only built when empty, so lines gathered
      // before an earlier switch are not overwritten.
      if (m_OfflineValueListCheckedInOfflineMode == null || m_OfflineValueListCheckedInOfflineMode.Count == 0)
      {
        // build list var lines
        if (OfflineVarValues != null)
        {
          if (OfflineVarValues.Count > 0)
          {
            // create list of vars which are checked in offline mode
            m_OfflineValueListCheckedInOfflineMode = new List<IVarLine>(OfflineVarValues);
          }
        }
      }
      RebuildVarOfflineForceJob();
    }

    /// <summary>
    /// Rebuilds the offline force job in a <see cref="VarTableViewMode.Online"/> mode
    /// </summary>   
    public void RebuildVarOfflineForceJob()
    {
      if (m_OfflineValueListCheckedInOfflineMode == null || m_OfflineValueListCheckedInOfflineMode.Count == 0)
      {
        // build list var lines
        if (OfflineVarValues != null)
        {
          if (OfflineVarValues.Count > 0)
          {
            // create list of vars which are checked in offline mode
            m_OfflineValueListCheckedInOfflineMode = new List<IVarLine>(OfflineVarValues);
          }
        }
      }

      // transfer of variables from online to offline table                    
      // store variable list temporary
      List<IVarLine> variableList = OfflineVarValues;
      List<IVarLine> addedVarLineList = m_AddedVarLines;
      List<IVarLine> changedVarLineList = m_ChangedVarLines;

      // create new lists
      OfflineVarValues = new List<IVarLine>();
      m_AddedVarLines = new List<IVarLine>();
      m_ChangedVarLines = new List<IVarLine>();

      // detach job from old debug force job values
      PLInterfacePLDebug.IDebugValueList debugValueList =
        m_OfflineDebugForceJob.GetValueList();

      if (debugValueList != null)
      {
        PLInterfacePLDebug.IDebugValue debugValue =
          debugValueList.GetNext();

        while (debugValue != null)
        {
          //#HardwDepend
          debugValue.DetachJob();
          debugValue = debugValueList.GetNext();
        }
      }

      // throw away the old debug force job 
      m_OfflineDebugForceJob.Dispose();
      m_OfflineDebugForceJob = null;

      // clear job value list of old debug force job
      if (m_ForceJobOfflineValueList != null)
      {
        foreach (KeyValuePair<IVarValue, PLInterfacePLDebug.IDebugValue> kvp in m_ForceJobOfflineValueList)
        {
          kvp.Value.Dispose();
        }
        m_ForceJobOfflineValueList.Clear();
        m_ForceJobOfflineValueList = null;
      }

      // create a new debug force job
      GetOfflineDebugForceJob();

      // While FireJobLimitation is true, appends inside the rebuild raise the job limitation
      // events; it is reset to false after the lists are merged.
      FireJobLimitation = true;

      if (variableList != null)
      {
        if (variableList.Count > 0)
        {
          //Append all VarLine that are checked for force value to the force job
          for (int i = variableList.Count, j = 0; j < i; j++)
          {
            Siemens.Welrator.PlcLanguages.VatService.Businesslogic.VarLine varLine = (VarLine)variableList[j];
            // Lines already taken over from the running job are skipped so they are not appended
            // twice.
            if (!this.OfflineVarValues.Contains(varLine))
            {
              if (varLine != null)
              {
                // The force value is detached only for lines of this table, so values owned by
                // another table's job are left alone.
                if (varLine.Table == this.Table)
                {
                  varLine.ForceValue.DetachVarJob();
                }
              }

              PLInterfacePLDebug.AppendJobResult result =
                this.Append(varLine);

              if (result == PLInterfacePLDebug.AppendJobResult.OK)
              {
                // update VarValue
                varLine.ForceValue.SetCheckedForJobToTrueAndAddValueToList();
                varLine.ForceValue.AttachJob(this);
              }
              else
              {
                // detach job from VarValue of line
                varLine.ForceValue.SetCheckedForJobToFalseAndRemoveValueFromList();
                varLine.ForceValue.AttachJob(null);
              }
            }
          }
          // Clearing the temporary list also clears the former OfflineVarValues instance, which
          // any other holder of that reference would see as empty.
          variableList.Clear();
        }
      }
      variableList = null;

      // transfer lists
      // changed var lines
      AdaptVarLineList(changedVarLineList);
      changedVarLineList = null;

      // added var lines
      AdaptVarLineList(addedVarLineList);
      addedVarLineList = null;


      FireJobLimitation = false;

      // update all lines in the vartable with their new forceValue,
      // this is necessary only in the connected mode, because in
      // the offline mode the line don't have valid forcevalues.
      Table.SpecialUpdateOfVarLinesAfterIdentChangedEvent();

    }

    /// <summary>
    /// Rebuilds the offline force job in a VarTableViewMode.Offline mode
    /// </summary>   
    internal override void RebuildOfflineJobInOfflineMode()
    {
      // detach job from old debug force job values
      PLInterfacePLDebug.IDebugValueList debugValueList =
        m_OfflineDebugForceJob.GetValueList();

      if (debugValueList != null)
      {
        PLInterfacePLDebug.IDebugValue debugValue =
          debugValueList.GetNext();

        while (debugValue != null)
        {
          //#HardwDepend
          debugValue.DetachJob();
          debugValue = debugValueList.GetNext();
        }
      }

      // throw away the old debug force job 
      m_OfflineDebugForceJob.Dispose();
      m_OfflineDebugForceJob = null;

      // clear job value list of old debug force job
      if (m_ForceJobOfflineValueList != null)
      {
        foreach (KeyValuePair<IVarValue, PLInterfacePLDebug.IDebugValue> kvp in m_ForceJobOfflineValueList)
        {
          kvp.Value.Dispose();
        }
        m_ForceJobOfflineValueList.Clear();
        m_ForceJobOfflineValueList = null;
      }

      // store temporary old versions of the lists
      List<IVarLine> offlineVarListTemporary = this.OfflineVarValues;
      this.OfflineVarValues = null;
      this.OfflineVarValues = new List<IVarLine>();

      List<IVarLine> varListNotInJobBecausPduSize = this.VarLineListNotInJobPduSize;
      this.VarLineListNotInJobPduSize = null;
      this.VarLineListNotInJobPduSize = new List<IVarLine>();

      List<IVarLine> varListNotInJobBecausCheckedCollision = this.VarLineListNotInJobCheckedCollision;
      this.VarLineListNotInJobCheckedCollision = null;
      this.VarLineListNotInJobCheckedCollision = new List<IVarLine>();

      List<IVarLine> varListNotInJobCannotForceProcessImage = this.VarLineListNotInJobCannotForceProcessImage;
      this.VarLineListNotInJobCannotForceProcessImage = null;
      this.VarLineListNotInJobCannotForceProcessImage = new List<IVarLine>();


      GetOfflineDebugForceJob();

      FireJobLimitation = false;

      // append all lines from list which were transferred from old force job temporary
      if (offlineVarListTemporary != null)
      {
        if (offlineVarListTemporary.Count > 0)
        {
          for (int i = offlineVarListTemporary.Count, j = 0; j < i; j++)
          {
            VarLine line = (VarLine)offlineVarListTemporary[j];

            if (!this.OfflineVarValues.Contains(line))
            {
              bool isDetached = line.ForceValue.DetachVarJob();

              PLInterfacePLDebug.AppendJobResult result =
                this.Append(line);

              if (result == PLInterfacePLDebug.AppendJobResult.OK)
              {
                // update VarValue
                line.ForceValue.SetCheckedForJobToTrueAndAddValueToList();
                // In this branch the value is also put into the offline value list explicitly,
                // which Append already does on OK.
                this.AddValueToOfflineValueList(line);
                line.ForceValue.AttachJob(this);
              }
              else
              {
                // detach job from VarValue of line
                line.ForceValue.SetCheckedForJobToFalseAndRemoveValueFromList();
                line.ForceValue.AttachJob(null);
              }
            }
          }
          offlineVarListTemporary.Clear();
        }
      }
      offlineVarListTemporary = null;

      #region append lines which are checked in offline mode
      // Lines checked while offline are appended after the lines of the old job, so a line present
      // in both is appended only once thanks to the Contains check.
      if (m_OfflineValueListCheckedInOfflineMode != null)
      {
        if (m_OfflineValueListCheckedInOfflineMode.Count > 0)
        {
          for (int i = m_OfflineValueListCheckedInOfflineMode.Count, j = 0; j < i; j++)
          {
            VarLine line = (VarLine)m_OfflineValueListCheckedInOfflineMode[j];

            if (!OfflineVarValues.Contains(line))
            {
              bool isDetached = line.ForceValue.DetachVarJob();

              PLInterfacePLDebug.AppendJobResult result =
                Append(line);

              if (result == PLInterfacePLDebug.AppendJobResult.OK)
              {
                // update VarValue
                line.ForceValue.SetCheckedForJobToTrueAndAddValueToList();
                line.ForceValue.AttachJob(this);
              }
              else
              {
                // detach job from VarValue of line
                line.ForceValue.SetCheckedForJobToFalseAndRemoveValueFromList();
                line.ForceValue.AttachJob(null);
              }
            }
          }
          m_OfflineValueListCheckedInOfflineMode.Clear();
        }
      }
      // The offline-mode list is used once and reset to null, so the next switch to online builds
      // it anew.
      m_OfflineValueListCheckedInOfflineMode = null;
      #endregion

      // transfer lists
      // VarLineListNotInJobPduSize
      AdaptVarLineList(varListNotInJobBecausPduSize);
      varListNotInJobBecausPduSize = null;

      // VarLineListNotInJobCheckedCollision
      AdaptVarLineList(varListNotInJobBecausCheckedCollision);
      varListNotInJobBecausCheckedCollision = null;

      // VarLineListNotInJobCannotForceProcessImage
      AdaptVarLineList(varListNotInJobCannotForceProcessImage);
      varListNotInJobCannotForceProcessImage = null;
    }

    /// <summary>
    /// Update the offline force job if a line lost its reference
    /// </summary>
    /// <param name="line">IVarLine whose reference has been removed</param>
    internal void UpdateLostReference(IVarLine line)
    {
      if (line == null)
        return;

      if (line.ReferencedLine != null)
        return;

      // A line that lost its reference is no longer a change but a new line, so it moves from the
      // changed list to the added list before the job is rebuilt.
      if (m_ChangedVarLines.Contains(line))
      {
        m_ChangedVarLines.Remove(line);
      }
      AddLineToAddedVarLines(line);
      RebuildVarOfflineForceJob();
    }
    #endregion internal methods

    #region protected methods

    /// <summary>
    /// Dispose the instance.
    /// </summary>
    /// <param name="cleanManagedResources">If true managed resources as well as unmanaged resources are disposed.
    /// If false only unmanaged resources are disposed</param>
    protected override void Dispose(bool cleanManagedResources)
    {
      try
      {
        // dispose data structures for online/offline mode
        if (m_AddedVarLines != null)
        {
          m_AddedVarLines.Clear();
        }

        if (m_ChangedVarLines != null)
        {
          m_ChangedVarLines.Clear(); 
        }

        if (this.m_OfflineValueListCheckedInOfflineMode != null)
        {
          this.m_OfflineValueListCheckedInOfflineMode.Clear();
          this.m_OfflineValueListCheckedInOfflineMode = null;
        }

        // dispose the debug job
        if (m_OfflineDebugForceJob != null)
        {
          m_OfflineDebugForceJob.Dispose();
          m_OfflineDebugForceJob = null;
        }

        // in the case of multiple instance of VarOfflineForceJob dispose the value instances 
        // obtained from online force job, because all instance share the same instances
        if (m_ForceJobOfflineValueList != null)
        {
          foreach (KeyValuePair<IVarValue, PLInterfacePLDebug.IDebugValue> kvp in m_ForceJobOfflineValueList)
          {
            kvp.Value.Dispose();
          }
          m_ForceJobOfflineValueList.Clear();
          m_ForceJobOfflineValueList = null;
        }
                

        // detach job from force job
        if (m_VarForceJob != null)
        {
          // The online job drops its reference to this instance, and the property setter cannot
          // set it again because it only accepts a value while the field is null.
          m_VarForceJob.RemoveVarOfflineForceJob(this);
          m_VarForceJob = null;
        }

      }
      finally
      {
        // base.Dispose runs even when cleaning up here throws.
        base.Dispose(cleanManagedResources);
      }

    }
    #endregion protected methods

    #region private methods

    /// <summary>
    /// Extracts the list of force jobs from VarForceCmdJob
    /// and uses the force table to create a new debug force 
    /// job.
    /// Checks for forcing jobs in online mode and set them to the 
    /// new debug force job.
    /// </summary>
    private void GetOfflineDebugForceJob()
    {
      if (m_VarForceJob == null)
      {
        throw new VatServiceException("There was no valid online force job set to this instance. " +
                                      "The offline debug force job could not be created.");
      }

    
      // debug force job 
      m_OfflineDebugForceJob = m_VarForceJob.GetCopyOfOfflineDebugForceJob(out m_ForceJobOfflineValueList);
      // Both outputs are required; a job without its value map could not be matched back to lines
      // of this table, so construction fails with VatServiceException instead of leaving a
      // half-built job.
      if (m_OfflineDebugForceJob == null || m_ForceJobOfflineValueList == null)
      {
        throw new VatServiceException("The offline debug force job could not be aquired from the online force job.");
      }


      // OfflineVarValues is always reset here, so every caller that needs the old contents must
      // take them out before calling this method.
      OfflineVarValues = new List<IVarLine>();

      if (m_ForceJobOfflineValueList.Count > 0)
      {
        foreach (KeyValuePair<IVarValue, PLInterfacePLDebug.IDebugValue> offlineValueList in m_ForceJobOfflineValueList)//#HardwDepend
        {
          // check if line is part of vartable
          if (offlineValueList.Key.Line.ReferencedLine != null)
          {
        
            // Only entries whose referenced line belongs to this table are taken over; values of
            // other tables stay in the copied job but are not tracked in OfflineVarValues.
            if (offlineValueList.Key.Line.ReferencedLine.Table == Table)
            {
              IVarValueInternal varValue = (IVarValueInternal)
                offlineValueList.Key.Line.ReferencedLine.ForceValue;
              // The copied debug value is detached from the online job before the line's own value
              // is appended, so that it no longer reports to the online job.
              offlineValueList.Value.DetachJob();
              PLInterfacePLDebug.IDebugValue debugValue = varValue.GetDebugValue(false);
              if (varValue.Checked && debugValue != null)
              {
                IVarAddressInternal addr = (IVarAddressInternal) varValue.Line.Address;
                if (addr.IsValid && addr.DebugDataAddress != null)
                {
                  PLInterfacePLDebug.ModifyCollision[] modifyCollisions = null;
                  PLInterfacePLDebug.AppendJobResult appendJobResultValueAssign =
                    m_OfflineDebugForceJob.Append(varValue.Line.Address.DebugDataAddress, debugValue,
                                                  out  modifyCollisions);
                  // A line that is checked but not yet checked for a job is either left out
                  // because its process image cannot be forced, or is adopted into this job and
                  // dropped from the collision and size retry lists.
                  if (!varValue.CheckedForJob)
                  {
                    if (VarLineListNotInJobCannotForceProcessImage != null &&
                        VarLineListNotInJobCannotForceProcessImage.Contains(varValue.Line))
                    {
                      varValue.CreateJobValue();
                      varValue.AppendJobResult = PLInterfacePLDebug.AppendJobResult.OK;
                      // set real value in process image forced value list
                      ((IVarAddressInternal)offlineValueList.Key.Line.ReferencedLine.Address).ForceCheckedCollisions.UpdateCollisions(null);
                      ((IVarLineInternal)varValue.Line).VarLineView.DoMonitorThroughForcenChange(varValue.JobValue);
                    }
                    else
                    {
                      // update the VarValue of the line
                      varValue.SetCheckedForJobToTrueAndAddValueToList();
                      varValue.AttachJob(this);

                      if (VarLineListNotInJobCheckedCollision != null)
                      {
                        if (VarLineListNotInJobCheckedCollision.Contains(varValue.Line))
                        {
                          VarLineListNotInJobCheckedCollision.Remove(varValue.Line);
                        }
                      }

                      if (VarLineListNotInJobPduSize != null)
                      {
                        if (VarLineListNotInJobPduSize.Contains(varValue.Line))
                        {
                          VarLineListNotInJobPduSize.Remove(varValue.Line);
                        }
                      }
                    } 
                  }

                  // store values from debug force job to line
                  if (varValue.CheckedForJob)
                  {
                    // Lines carried into the job take over the forced value as their job value,
                    // and their collision entries are cleared by passing null.
                    varValue.CreateJobValue();
                    varValue.AppendJobResult = PLInterfacePLDebug.AppendJobResult.OK;
                    // set real value in process image forced value list
                    ((IVarAddressInternal)offlineValueList.Key.Line.ReferencedLine.Address).ForceCheckedCollisions.UpdateCollisions(null);
                    ((IVarLineInternal)varValue.Line).VarLineView.DoMonitorThroughForcenChange(varValue.JobValue);
                  }

                  AddValueToOfflineValueList(varValue.Line);

                }

                PLInterfacePLDebug.IDebugValue vatValue = offlineValueList.Key.GetDebugValue(false);
                PLInterfacePLDebug.IDebugValue vatValueCp = varValue.GetDebugValue(false);
                // If the line's current force value differs byte for byte from the value in the
                // running job, the line counts as changed even though it is already forced.
                if (!VatUtilities.ArrayEquals(vatValue.RawValueByteBuffer,vatValueCp.RawValueByteBuffer))
                {
                  AddLineToChangedVarLines(varValue.Line);
                }
              }
              else if (varValue.Checked != offlineValueList.Key.Checked)
              {
                // if varline is not checked but still has a forcevalue then it has be treated as changed
                AddLineToChangedVarLines(varValue.Line);
              }
            } 
          }
        }
      }
    }

    /// <summary>
    /// Appends a given line to the specific offline force job.
    /// </summary>
    /// <param name="line">
    /// instance of the IVarLine-Object to append
    /// </param>
    /// <returns>
    /// AppendJobResult for the given line
    /// </returns>
    private PLInterfacePLDebug.AppendJobResult AppendLineToOfflineJob(IVarLine line)
    {
      PLInterfacePLDebug.AppendJobResult appendJobResult = PLInterfacePLDebug.AppendJobResult.Failed;

      VarAddress varAddress = line.Address as VarAddress;
      if (varAddress == null || varAddress.DebugDataAddress == null || !varAddress.IsValid)
      {
        return appendJobResult;
      }

      // sometimes a job is created in which the device cantt handle all required jobs
      if(VatDevice.CanJob(VarJobBase.GetDebugJobType(this.VarJobType)) == false)
      {
        return appendJobResult;
      }

      // The first group of fit results always refuses the line. Process-image results are refused
      // and queued for standardized force handling, unless the line has a referenced line and the
      // device reports an offline/online mismatch; then appending goes ahead.
      switch (varAddress.IsFitFor(VarJobType))
      {
        case CounterArgument.IsFitForAddressDebugForce:
        case CounterArgument.IsFitForAddressDebugForceCannotForceInput:
        case CounterArgument.IsFitForAddressDebugForceCannotForceOutput:
        case CounterArgument.IsFitForAddressDebugForceCannotForceNoSettings:
        case CounterArgument.IsFitForAddressDebugForceNotPossibleInConnectedMode:
        case CounterArgument.IsFitForAddressDebugForceNotPossibleDidtTimer:
        case CounterArgument.IsFitForAddressDebugForceAccesssTwice:
        case CounterArgument.StandardizedForcesConnectedInRUNMode:
        case CounterArgument.StandardizedForcesConnectedInRUNM:
          // will return AppendJobResult.Failed, if address variable is processVariable
          return appendJobResult;
        case CounterArgument.IsFitForAddressDebugForceStandardizedForceProcessImageInput:
        case CounterArgument.IsFitForAddressDebugForceStandardizedForceProcessImageOutput:
        case CounterArgument.IsFitForAddressDebugForceStandardizedForceProcessImagePartitionInput:
        case CounterArgument.IsFitForAddressDebugForceStandardizedForceProcessImagePartitionOutput:
          //Force with reference is written into HW without forced tag takover
          if (line.ReferencedLine == null || !VatDevice.OfflineOnlineMismatch)//#HardwDepend
          {
            AddLineToVarLineListNotInJobCannotForceProcessImage(line);
            return appendJobResult;
          }
          break;
      }

      // Only a checked value with a debug value can be appended; everything else returns Failed
      // without touching any retry list.
      VarValue val = line.GetValue(VarJobType) as VarValue;

      if (val == null || !val.Checked)
      {
        return appendJobResult;
      }

      PLInterfacePLDebug.IDebugValue debugValue = val.GetDebugValue(false);
      if (debugValue == null)
      {
        return appendJobResult;
      }
      PLInterfacePLDebug.ModifyCollision[] modifyCollisions = null;
      appendJobResult = m_OfflineDebugForceJob.Append(varAddress.DebugDataAddress,
                                                      debugValue,
                                                      out modifyCollisions);

      // The result is stored on the value before branching, so the line shows the outcome even
      // when an exception follows.
      val.AppendJobResult = appendJobResult;

      switch (appendJobResult)
      {
        case PLInterfacePLDebug.AppendJobResult.OK:
          val.AttachJob(this);
          IsModified = DiffersFromRunningForceJob();
          break;

        // A size-exceeded line is queued for ApplyCheckedCollisionsAndPduSize and the limit event
        // is raised; the job keeps every value appended before it.
        case PLInterfacePLDebug.AppendJobResult.SizeExceeded:
          // pdu size exceeded
          AddLineToVarLineListNotInJobPduSize(line);
          FireJobLimitationExceeded(line);
          break;

        // On a collision the collision flags reported by the debug job are written into the
        // address's collision table, so the view can show which addresses overlap.
        case PLInterfacePLDebug.AppendJobResult.Collision:
          // checked collision
          AddLineToVarLineListNotInJobCheckedCollision(line);
          UpdateForceCheckedCollisions(line, modifyCollisions);
          modifyCollisions = null;
          break;

        // These results are not handled here and end the append with InvalidOperationException;
        // results not listed in any case fall through and are returned to the caller unchanged.
        case PLInterfacePLDebug.AppendJobResult.ErrorCPUStopped:
        case PLInterfacePLDebug.AppendJobResult.ErrorDeviceMalfunctionlHW:
        case PLInterfacePLDebug.AppendJobResult.ErrorGeneralInvalidValue:
        case PLInterfacePLDebug.AppendJobResult.ErrorGeneralCommunicationException:
        case PLInterfacePLDebug.AppendJobResult.ErrorGeneralResourceUnavailable:
        case PLInterfacePLDebug.AppendJobResult.ErrorJobAlreadyStarted:
        case PLInterfacePLDebug.AppendJobResult.StandardizedForceButForceSettingDisabled:
        case PLInterfacePLDebug.AppendJobResult.StandardizedForceButProcessImageInputNotSupported:
        case PLInterfacePLDebug.AppendJobResult.StandardizedForceButProcessImageOutputNotSupported:
          StringBuilder message = new StringBuilder();
          message.Append("Exception while adding the address ").Append(varAddress);
          message.Append(" and value ").Append(val.JobValue);
          message.Append(" to the Job ").Append(val.Job.ToString()).Append(".");
          message.Append("The AppendJobResult " + appendJobResult.ToString() + " is not known by the VatService.");
          throw new InvalidOperationException(message.ToString());
      }

      return appendJobResult;
    }

    /// <summary>
    /// Adds a varline to the list AddedVarLines
    /// </summary>
    /// <param name="line">instance of the IVarLine-Object, which have to add to the collection of <code>AddedVarLines</code></param>
    protected void AddLineToAddedVarLines(IVarLine line)
    {
      if (line == null)
      {
        return;
      }

      if (!m_AddedVarLines.Contains(line))
      {
        m_AddedVarLines.Add(line);
      }


    }

    /// <summary>
    /// Removes a varline from the list AddedVarLines
    /// </summary>
    /// <param name="line">instance of the IVarLine-Object, which have to remove from the collection of 
    /// <code>AddedVarLines</code></param>
    private void RemoveLineFromAddedVarLines(IVarLine line)
    {
      if (line == null)
      {
        return;
      }

      if (m_AddedVarLines.Contains(line))
      {
        m_AddedVarLines.Remove(line);
      }

    }

    /// <summary>
    /// Adds a varline to the list ChangedVarLines
    /// </summary>
    /// <param name="line">instance of the IVarLine-Object, which have to add to the collection of <code>ChangedVarLines</code></param>
    protected void AddLineToChangedVarLines(IVarLine line)
    {
      if (line == null)
      {
        return;
      }

      // symbol can only exits in one list, remove duplicate


      if (m_ChangedVarLines.Contains(line))
      {
        m_ChangedVarLines.Remove(line);
      }

      // nothing to do because var line equals it's referenced line, might occur during magic LAD editor update

      if (!line.LinesEqualsItsReferencedLine())
      {
        m_ChangedVarLines.Add(line);
      }


    }

    private void AdaptVarLineList(List<IVarLine> lines)
    {
      if (lines != null)
      {
        if (lines.Count > 0)
        {
          for (int i = lines.Count, j = 0; j < i; j++)
          {
            IVarLine line = lines[j];
            VarValue varValue = (VarValue)line.ForceValue;

            // only transfer checked variables
            if (varValue != null && varValue.Checked)
            {
              // Lines not yet in the job are appended anew; lines already in it are only checked
              // again for being a change.
              if (!OfflineVarValues.Contains(line))
              {
                #region #HardwDepend
                if (varValue.Table == this.Table)
                {
                  varValue.DetachVarJob();
                }
                #endregion

                PLInterfacePLDebug.AppendJobResult result =
                  Append(varValue.Line);

                // 1. OK
                if (result == PLInterfacePLDebug.AppendJobResult.OK)
                {
                  // update VarValue
                  varValue.SetCheckedForJobToTrueAndAddValueToList();
                  varValue.AttachJob(this);
                }
                else
                {
                  // detach job from VarValue of line
                  varValue.SetCheckedForJobToFalseAndRemoveValueFromList();
                  varValue.AttachJob(null);
                }
              }
              else if (varValue.CheckedForJob && OfflineVarValues.Contains(line))
              {
                if ((line as VarLine).ReferencedLine != null)
                {
                  if (!(line as VarLine).LinesEqualsItsReferencedLine())
                  {
                    AddLineToChangedVarLines(line);
                  } 
                }
              }
            }
            else
            {
              // remove line from job
              RemoveLine(line, false);
            }
          }
        }
      }
    }

    /// <summary>
    /// updates the collision settings of the force checked address
    /// </summary>
    /// <param name="line">instance of the IVarLine-Object, which have to add to the collection of <code>ChangedVarLines</code></param>
    /// <param name="modifyCollisions">indicates the collision settings of the checked address</param>
    private void UpdateForceCheckedCollisions(IVarLine line, PLInterfacePLDebug.ModifyCollision[] modifyCollisions)
    {
      if (line == null)
      {
        return;
      }

      VarAddress varAddress = (VarAddress)line.Address;
      if (varAddress == null || varAddress.DebugDataAddress == null)
      {
        return;
      }

      // update collision table with the collisionflags of the appended line
      ((VatCollisionHandler) varAddress.ForceCheckedCollisions).UpdateCollisions(modifyCollisions);
    }

    /// <summary>
    /// removes the collision settings of the previous checked address
    /// </summary>
    /// <param name="line">instance of the IVarLine-Object, which have to remove from the collection ForceCollision</param>
    private void RemoveForceCheckedCollisions(IVarLine line)
    {
      if (line == null)
      {
        return;
      }

      VarAddress varAddress = (VarAddress)line.Address;
      if (varAddress == null)
      {
        return;
      }

      // remove line from collision table
      varAddress.ForceCheckedCollisions.RemoveCollisions();
    }

    /// <summary>
    /// Adds a varline to the list VarLineListNotInJobCannotForceProcessImage
    /// </summary>
    /// <param name="line">
    /// instance of the IVarLine-Object, which have to add to the collection of 
    /// <code>VarLineListNotInJobCannotForceProcessImage</code>
    /// </param>
    private void AddLineToVarLineListNotInJobCannotForceProcessImage(IVarLine line)
    {
      if (line == null)
      {
        return;
      }

      if (VarLineListNotInJobCannotForceProcessImage == null)
      {
        VarLineListNotInJobCannotForceProcessImage = new List<IVarLine>();
      }

      if (!VarLineListNotInJobCannotForceProcessImage.Contains(line))
      {
        VarLineListNotInJobCannotForceProcessImage.Add(line);
      }
    }

    /// <summary>
    /// Checks whether the current job differs from the running force job.
    /// </summary>
    /// <returns>
    /// True if the job differs from the running force job, false otherwise.
    /// </returns>
    private bool DiffersFromRunningForceJob()
    {
      if (this.VarForceJob == null)
      {
        return true;
      }

      // The job differs only through the added or changed lists; the retry lists are not
      // considered.
      if (AddedVarLines.Count > 0 || ChangedVarLines.Count > 0)
      {
        return true;
      }
      return false;
    }
    #endregion private methods
    #endregion methods

    #region interface implementations
    #region IVarOfflineForceJobInternal

    void IVarOfflineForceJobInternal.RebuildOfflineJobInOnlineMode()
    {
      RebuildOfflineJobInOnlineMode();
    }

    void IVarOfflineForceJobInternal.RebuildOfflineJobInOfflineMode()
    {
      RebuildOfflineJobInOfflineMode();
    }

    #endregion
    #endregion
  }
}
