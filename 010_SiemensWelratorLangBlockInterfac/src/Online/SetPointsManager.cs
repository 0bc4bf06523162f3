using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using MessageCellParameters = Siemens.Automation.CommonServices.MessageCellParameters;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
#pragma warning disable 1591, 1573
  /// <summary>
  /// Keeps the block's SetPointCount in step with the setpoint flags of its lines, and runs at most
  /// one online write job at a time. The job, its debug device and its values are kept in fields
  /// until OnJobDone releases them.
  /// </summary>
  internal sealed class SetPointsManager
  {
    //------------------------------------------------

    public SetPointsManager(IStorageManager storageManager)
    {
      if (storageManager == null)
        throw new ArgumentNullException(nameof(storageManager));
      m_StorageManager = storageManager;
    }
    //------------------------------------------------

    public void DeleteLocalSetPoints(ILine line, ITypeDataPrivate newTypeData = null)
    {
      // Only a plain STRUCT changed to another plain STRUCT returns early. A null newTypeData
      // never skips, so recursive calls for nested lines always run.
      if (SkipSetPointsProcessingForSymmetricChanges(line.TypeData, newTypeData))
        return; // Preserve SetPoints when only element type is changed for plain STRUCT types

      if (line.TypeData.IsExternalTypeExceptOfDtl())
      {
        // Lines outside Input, Output and Static leave both the flag and the count unchanged.
        if (!(line.Section == Section.Input || line.Section == Section.Output || line.Section == Section.Static))
          return;
        // For an external type the flag is set to true here while the count is reduced. SetFlag's
        // result decides whether the count is adapted at all.
        if (line.SetFlag(MemberFlags.SetPointLeadingSelector, true))
          AdaptSetPointCountForExternalTypeUsage(line, setPointEnable: false);
      }

      // Check simple datatypes and DTLs
      if (IsSimpleOrDTLType(line.TypeData))
      { 
        // If IsSetPoint true then needed to decrement Declaration.RootPart.SetPointCount
        // Else just reset IsSetPoint to false
        if (line.SetFlag(MemberFlags.SetPointLeadingSelector, false))
        {
          // The flag is already cleared at this point, but the count only drops for Input, Output
          // and Static lines. This matches where AdaptSetPointAfterTypeChange and InitSetPoint
          // count them.
          if (!(line.Section == Section.Input || line.Section == Section.Output || line.Section == Section.Static))
            return;
          // Unlike DecrementSetPointCount, this has no floor at zero.
          Declaration.RootPart.SetPointCount--;
        }
      }

      // Process nested structure elements.
      // Use case: local STRUCT type was changed to different type. This SETPOINT setting for struct 
      // leading element should be reset and it should also reset SETPOINT setting for nested elements 
      if (line.TypeData.IsPlainStruct())
      {
        // Recurses without a new type, so every nested element is reset even where the parent was
        // skipped.
        foreach (ILine innerLine in line.Lines)
          DeleteLocalSetPoints(innerLine);
      }
    }

    

    //------------------------------------------------
    public void UpdateExtSetPointCount(IExternalType et)
    {
      // Failsafe blocks keep their external type usages and the count unchanged.
      if (Declaration.IsFailsafe)
        return;

      int count = 0;
      IExternalTypeInstanceManager manager = Declaration.RootPart.ExternalTypeInstanceManager;
      IXmlPartRoot xmlRoot = et.SubPart;
      IMemberStructuralView memberView = Declaration.CreateStructuralView(ViewElements.Exports | ViewElements.StatementList | ViewElements.StartValue | ViewElements.Retain
                                            | ViewElements.BitOffsetOfElement0 | ViewElements.Symbolic | ViewElements.Attributes | ViewElements.HmiVisible
                                            | ViewElements.HmiWritable | ViewElements.SetPoint);

      // Only usages whose HasSetPoint actually changes are adjusted, so calling this twice for the
      // same state leaves the count as it is. The count only moves for lines that are themselves
      // flagged as setpoints.
      if (xmlRoot.HasSetPoint)
      {
        foreach (Usage usage in et.Usages)
        {
          if (SectionSupportsSetPoint(usage.Section) && usage.HasSetPoint == false)
          {
            usage.HasSetPoint = true;
            IXmlPartLine l = memberView.Find(usage.MemberID).GetLine();
            if (l.IsSetPoint)
              count++;
          }
        }
      }
      else
      {
        foreach (Usage usage in et.Usages)
        {
          if (SectionSupportsSetPoint(usage.Section) && usage.HasSetPoint)
          {
            usage.HasSetPoint = false;
            IXmlPartLine l = memberView.Find(usage.MemberID).GetLine();
            if (l.IsSetPoint)
              count--;
          }
        }
      }

      // Updated Declaration.SetPointCount if required
      if (count != 0)
      {
        // The instance manager is marked dirty only when the net change is non-zero. For example,
        // +2 and -0 gives +2, while no change gives no dirty mark.
        manager.SetDirty(true);
        Declaration.RootPart.SetPointCount += count;
      }
    }

    //------------------------------------------------

    /// <summary>
    /// Adapts the set point setting of a line after its type was changed.
    /// </summary>
    /// <param name="newLine">The changed line</param>
    /// <param name="oldSetPoint">The old set point setting.</param>
    /// <param name="oldTypeData">The type of the line before the change.</param>
    public void AdaptSetPointAfterTypeChange(ILine newLine, bool oldSetPoint, ITypeDataPrivate oldTypeData)
    {
      ITypeDataPrivate newTypeData = newLine.TypeData;
      if (SkipSetPointsProcessingForSymmetricChanges(oldTypeData, newTypeData))
        return; // Preserve SetPoints when only element type is changed for plain STRUCT types

      // For external types the flag is set to false when a setpoint is enabled. This external-type
      // flag has the opposite meaning to the one for simple types, as in InitSetPoint.
      if (oldSetPoint && !Declaration.IsFailsafe) // check numbers to match with Declaration.SetPointCount in Safety
      {
        if (newTypeData.IsExternalTypeExceptOfDtl())
        {
          newLine.SetFlag(MemberFlags.SetPointLeadingSelector, false);
          AdaptSetPointCountForExternalTypeUsage(newLine, setPointEnable: true);
        }
        else if (IsSimpleOrDTLType(newTypeData))
        {
          newLine.SetFlag(MemberFlags.SetPointLeadingSelector, true);
          Declaration.RootPart.SetPointCount++;
        }
        else if (!newTypeData.IsValid) // Keep setting for incomplete type
        {
          // For an incomplete type the old setting is kept, but the count is not incremented.
          newLine.SetFlag(MemberFlags.SetPointLeadingSelector, false);
        }
      }
      else // Else cancel and mark as false
      {
        bool isExtI = newTypeData.IsExternalTypeExceptOfDtl();
        // Without a kept setpoint, external types get true, which means no setpoint, and all
        // others get false.
        newLine.SetFlag(MemberFlags.SetPointLeadingSelector, isExtI);
      }
    }

    //------------------------------------------------
    /// <summary>
    /// On insert, many online DAT-files store the additional SetPointCount in the block source.
    /// Therefor, so we only increment it instead of overwriting it.
    /// </summary>
    /// <param name="cps"></param>
    /// <param name="member"></param>
    public void InitSetPoint(CreationParameters cps, IMember member)
    {
      // Members whose setpoint cannot be changed are not counted. In failsafe blocks,
      // external-type lines still get the flag set to true.
      if ((member as IMemberBase).IsChangeable(MemberProperty.SetPoint) == false)
      {
        if (member.TypeData.IsExternalTypeExceptOfDtl() && Declaration.IsFailsafe)
        {
          // This name is misleading. We need "IsSetPointOn" to determine the result.
          IXmlPartLine partLine = member.GetLine();
          partLine.SetFlag(MemberFlags.SetPointLeadingSelector, true);
        }
        return;
      }

      var line = member.GetLine();

      InitSetPoint(cps, (ILine) line);
    }

    //------------------------------------------------
    /// <summary>
    /// On insert, many online DAT-files store the additional SetPointCount in the block source.
    /// Therefor, so we only increment it instead of overwriting it.
    /// </summary>
    /// <param name="cps"></param>
    /// <param name="line"></param>
    public void InitSetPoint(CreationParameters cps, ILine line)
    {
      if (line.TypeData.IsExternalTypeExceptOfDtl())
      {
        // Pasted external types use the inverted pairing of flag and count. The count is never
        // decremented here, because initialLineCreation suppresses it.
        if (cps.PasteData != null)  // Keep the reference version without SetPoints
        {
          line.SetFlag(MemberFlags.SetPointLeadingSelector, !cps.SetPoint);
          AdaptSetPointCountForExternalTypeUsage(line, setPointEnable: cps.SetPoint, initialLineCreation: true);
        }
        else
        {
          line.SetFlag(MemberFlags.SetPointLeadingSelector, cps.SetPoint);
          AdaptSetPointCountForExternalTypeUsage(line, setPointEnable: !cps.SetPoint, initialLineCreation: true);
        }
      }
      // Check simple datatypes and DTLs
      else if (cps.SetPoint)
      {
        // Add SetPoint setting when creating members
        line.SetFlag(MemberFlags.SetPointLeadingSelector, true);
        Declaration.RootPart.SetPointCount++;
      }
    }

    //------------------------------------------------
    /// <summary>
    /// Determines whether the given area supports system attribute set point.
    /// </summary>
    /// <param name="section">The area to test.</param>
    /// <returns>True if the area supports the system attribute "setpoint".</returns>
    public static bool SectionSupportsSetPoint(Section section)
    {
      // Static is deliberately not included here, even though the local delete logic also accepts
      // Static.
      return
        section == Section.Input
        || section == Section.Output;
    }

    #region write to PLC

    //------------------------------------------------
    /// <summary>
    ///   Writes all SETPOINT-vars to the online variables on the PLC.
    /// </summary>
    /// <exception cref="T:System.ArgumentException">Thrown if the provided work context is not a view context.</exception>
    /// <remarks>
    ///   This functionality is useful for cases in which the offline variables are changed
    ///   but the PLC should continue running with the old values.
    /// </remarks>
    /// <param name="uiWorkingContext">The UI working context used for highlighting erroneous input fields.</param>
    public void WriteToPlc(IWorkingContext uiWorkingContext)
    {
      if (uiWorkingContext == null)
        throw new ArgumentNullException(nameof(uiWorkingContext));
      if (!uiWorkingContext.IsViewContext)
        throw new ArgumentException("must be a ViewContext", nameof(uiWorkingContext));

      // A second call while a job is running is ignored without any feedback.
      if (m_WriteJob != null)
        return; // There's an ongoing job, we can't accept new commands

      // First, we check if all the SETPOINT-flagged members can be transferred
      var values = new PEDictionary<IMember, Value>(Declaration.RootPart.SetPointCount);
      MemberDataView view = Utilities.CreateDataView(Declaration, ViewElements.Retain | ViewElements.Symbolic | ViewElements.ExportOffset);
      // Non-array DTL members are not descended into, so a DTL is written as one value and not as
      // its parts.
      foreach (IMember member in view.RecursiveAll(mm => !(mm.TypeData.IsType(TypeClass.Dtl) && !mm.TypeData.IsArray)))
      {
        if (member.SetPoint == false)
          continue;

        // Get the value content from the working context
        var mvalue = member.GetValueContent(ValueSource.SetPoint);
        // A setpoint with no value content is skipped silently and not reported.
        if (mvalue == null)
          continue;

        // check for red exclamation mark => no server commnunication
        ICompileMessageCollection col = member.GetErrors(MemberProperty.Value, false);
        // Any error on the start value stops the whole write before a device is created. The user
        // is taken to the faulty field.
        if (col != null && col.Count > 0)
        {
          foreach (ICompileMessage m in (IEnumerable<ICompileMessage>) col)
          {
            if (m.Error)
            {
              member.GotoMember(uiWorkingContext, MemberProperty.Value);
              OnJobDone("MsgSetPointValueErr", member.Name, member.DisplayValue);
              return;
            }
          }
        }

        values.Add(member, mvalue);
      }

      // Secondly, we check if all values are parsable by using the type information.
      m_DebugDevice = CreateDebugDevice(out var syntaxCheck);

      // From here on, every early return must go through OnJobDone so that the job and the device
      // are disposed.
      m_WriteJob = CreateModifyJob(m_DebugDevice);
      m_DebugValues = new List<IDebugValue>(values.Count);
      foreach (KeyValuePair<IMember, Value> pair in values)
      {
        IMember member = pair.Key;
        // Describe an address
        IDebugDataAddress debugAddress = m_DebugDevice.CreateDataAddress(member);
        debugAddress.Location = member;

        // Parsable?
        Value mvalue = pair.Value;
        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass oper = member.TypeData.OperandType;
        syntaxCheck.ParseValue(mvalue.GetStringValue(), Format.Default, oper, out IDebugValue debugValue, out var message);
        // A value that cannot be parsed cancels the whole job, so nothing is written partially.
        if (debugValue == null)
        {
          OnJobDone("MsgSetPointValueErr", member.Name, mvalue.GetStringValue() ?? mvalue.DisplayText);
          return;
        }

        // Fill the job
        var result = m_WriteJob.Append(debugAddress, debugValue, out var checkResult);
        switch (result)
        {
          case AppendJobResult.Success:
            m_DebugValues.Add(debugValue);
            break;

          // Any append result other than Success is treated as a full job.
          case AppendJobResult.Failure:
          default:
            OnJobDone("MsgSetPointJobFull", member.Name);
            return;
        }
      }
      // If every member was skipped, nothing is installed and the user gets an error.
      if (m_DebugValues.Count < 1)
      {
        OnJobDone("MsgSetPointJobError");
        return;
      }

      // Install can finish the job synchronously through OnJobResult, which sets m_WriteJob to
      // null. In that case the toolbar must not be refreshed here.
      m_WriteJob.Install();
      if (m_WriteJob == null)
        return;

      // Enable "Cancel transmission" button in the user interface
      RefreshToolbar();
    }

    /// <summary>
    /// Returns false while a job is running, which keeps WriteToPlc from starting a second one.
    /// </summary>
    public bool CanWriteSetPoints()
    {
      return
        HasSetPoints
        && m_WriteJob == null
        && DataBlockOnline.IsDebugDeviceOnline
        ;
    }

    public void AbortWriteSetPointsJob()
    {
      if (m_WriteJob != null)
        OnJobDone("MsgSetPointJobAborted");
    }

    //------------------------------------------------

    private void OnJobDone(string msgId, params object[] msgParam)
    {
      // dispose job and device
      if (m_WriteJob != null)
      {
        // Disposing before clearing the field means OnJobResult can no longer match this job.
        m_WriteJob.Dispose();
        m_WriteJob = null;
      }
      if (m_DebugDevice != null)
      {
        m_DebugDevice.Dispose();
        m_DebugDevice = null;
      }

      // free memory
      m_DebugValues = null;

      // Feedback
      Report(msgId, msgParam);
    }

    //------------------------------------------------
    /// <summary>
    /// Report shows the message immediately.
    /// </summary>
    /// <param Name="msgId"></param>
    /// <param Name="msgParam"></param>
    private void Report(string msgId, params object[] msgParam)
    {
      // The success message bypasses delayed display and is logged directly.
      if (msgId == "MsgSetPointWriteOK")
      {
        LogDirect(msgId, msgParam);
      }
      else
      {
        // Get the feedback service
        IFeedbackContext feedbackContext = FeedbackContext;
        if (feedbackContext == null)
          return;

        // Show Aborted-message immediately (see LMST-15695)
        if (msgId == "MsgSetPointJobAborted")
          LogDirect(msgId, msgParam, MessageClass.Info);

        MessageCellParameters parameters = msgParam.Length == 0
          ? null
          : new MessageCellParameters(locationNavigator: null, parameters: msgParam);

        feedbackContext.Log(
          resourceBaseName: "FeedbackResource",
          textTokenName: msgId,
          displayStrategy: DisplayStrategy.Delayed,
          parameters: parameters);
      }
    }

    private void LogDirect(string msgId, object[] msgParam, MessageClass msgClass = MessageClass.Success)
    {
      // Get the feedback service
      IFeedbackContext feedbackContext = FeedbackContext;
      if (feedbackContext == null)
        return;

      // Create and log the message
      var msg = Utilities.GetFeedbackString(msgId, msgParam);
      IMessageCell mc = feedbackContext.LogDirect(msgClass, 0, 0, msg, null, true, null);
      feedbackContext.FlushDelayed(mc, DisplayStrategy.DelayedHighlight);
    }

    #endregion write to PLC

    //------------------------------------------------

    private IDeclaration Declaration
    {
      get
      {
        return m_StorageManager.Declaration;
      }
    }

    //------------------------------------------------

    public bool CopySetPointsEnabled
    {
      get { return HasSetPoints && m_StorageManager.ValuePartManager.CanCopyValuesFromSnapshot; }
    }

    public bool HasSetPoints
    {
      get { return Declaration.RootPart.HasSetPoint && (Declaration.BlockTypeFamily != BlockTypeFamily.Sdb); }
    }

    private IFeedbackContext FeedbackContext
    {
      get
      {
        var fs = Declaration.GetService<IFeedbackService>();
        return fs.DefaultContext;
      }
    }

    //------------------------------------------------

    private IDataBlockOnline DataBlockOnline
    {
      // The service is looked up once and then cached for the lifetime of this manager.
      get { return m_DataBlockOnline ?? (m_DataBlockOnline = Declaration.GetService<IDataBlockOnline>()); }
    }

    //------------------------------------------------

    private void OnJobResult(object sender, JobResultArgs args)
    {
      // make sure we've got the one and only job to manage here
      if (sender != m_WriteJob)
        throw new ArgumentException("Not the expected modify job...: " + sender);

      switch (args.Result)
      {
        case JobResult.Finished:
          {
            // How many where set place holders?
            int count = 0;
            DebugValueJobFlags flags = 0;
            foreach (IDebugValue v in m_DebugValues)
            {
              // Counts the values the PLC substituted. Flags from all values are combined with OR,
              // so a single skipped write changes the message for the whole block.
              if ((v.JobFlags & DebugValueJobFlags.SubstitutedOnPlc) != 0)
                ++count;
              flags |= v.JobFlags;
            }

            if (flags.HasFlag(DebugValueJobFlags.SkippedDueToWriteAccessError))
            {
              // Completed job with information about skipped elements due to "prohibited write access"
              OnJobDone("MsgSetpointNotPossible", Declaration.Name);
            }
            else
            {
              OnJobDone("MsgSetPointWriteOK", count);
            }

            RefreshToolbar(); // Disable "Cancel transmission" button in the user interface
          }
          break;

        case JobResult.Failed:
          OnJobDone("MsgSetPointJobError");
          RefreshToolbar(); // Disable "Cancel transmission" button in the user interface
          break;

        // Intermediate results leave the job running.
        default:
          break;
      }
    }

    //------------------------------------------------

    private void RefreshToolbar()
    {
      ((OnlineStateProvider) DataBlockOnline).RefreshEditorToolbar();
    }

    //------------------------------------------------

    private IDebugDevice CreateDebugDevice(out IDebugSyntaxCheck syntaxCheck)
    {
      IDeclaration decl = Declaration;
      IDebugService svc = decl.GetService<IDebugService>();

      syntaxCheck = svc.GetSyntaxCheck(decl.CoreObject, FeedbackContext);
      return svc.GetDevice(decl.Target);
    }

    //------------------------------------------------

    private IDebugModifyJob CreateModifyJob(IDebugDevice debugDevice)
    {
      if (debugDevice == null)
        throw new ArgumentNullException(nameof(debugDevice));
      if (debugDevice.ConnectionState != ConnectionState.Online)
      {
        // this exception should never be reached because DataViewModel.CanDebugOnlineStorage() checks the debug device online status already...
        throw new BlockInterfaceException(Declaration?.ToString() + ": debug device is not online - instead=" + debugDevice.ConnectionState);
      }

      var job = (IDebugModifyJob) debugDevice.CreateJob(JobType.Modify);
      if (job == null)
        throw new BlockInterfaceException(Declaration?.ToString() + ": could not create a Modify-job");

      // Other properties
      job.CheckOverlaps = false;
      job.JobResultAsync += OnJobResult;

      // Trigger
      Condition cond = debugDevice.GetCondition();
      // When the PLC is stopped, the write triggers after the cycle, otherwise before it. An X of
      // 0 triggers once, at the first cycle.
      job.Trigger.Event = (cond == Condition.Stop) ? TriggerEvent.AfterOnlineCycle : TriggerEvent.BeforeOnlineCycle;
      job.Trigger.SetMode(TriggerMode.AfterXOnlineCycle, 0);

      return job;
    }

    //------------------------------------------------

    private void AdaptSetPointCountForExternalTypeUsage(ILine line, bool setPointEnable, bool initialLineCreation = false)
    {
      // If the external type's children have no setpoint, the line never counts.
      if (((IXmlPartRoot)line.ChildrenPart).HasSetPoint == false)
        return; // This means set point is not possible

      if (setPointEnable)
      {
        Declaration.RootPart.SetPointCount++;
      }
      else
      {
        // On first creation the line was never counted, so nothing is taken away.
        if (initialLineCreation == false)
          DecrementSetPointCount();
      }
    }

    private void DecrementSetPointCount()
    {
      // Cannot become less than 0
      if (Declaration.RootPart.SetPointCount > 0)
        Declaration.RootPart.SetPointCount--;
    }

    /// <summary>
    /// Preserve SetPoints when element type is of:
    /// - different plain STRUCT
    /// </summary>
    /// <param name="oldTypeData">Old structure</param>
    /// <param name="newTypeData">New structure</param>
    /// <returns>True if old and new type are plain structures</returns>
    private bool SkipSetPointsProcessingForSymmetricChanges(ITypeDataPrivate oldTypeData, ITypeDataPrivate newTypeData)
    {
      if (newTypeData == null)
        return false;

      // Two plain STRUCTs keep their nested setpoints. All other combinations are processed.
      if (oldTypeData.IsPlainStruct() && newTypeData.IsPlainStruct())
      {
        return true;
      }
      return false;
    }

    private bool IsSimpleOrDTLType(ITypeDataPrivate td)
    {
      return td.IsElementary() || td.IsType(TypeClass.Dtl);
    }

    #region Fields

    private readonly IStorageManager m_StorageManager;
    private IDebugDevice m_DebugDevice;
    private IDebugModifyJob m_WriteJob;
    private List<IDebugValue> m_DebugValues;
    private IDataBlockOnline m_DataBlockOnline;
    #endregion Fields
  }
}
