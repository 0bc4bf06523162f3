using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.CompilerAdapter;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.SymbolStatus;

using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.STL;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
  /// <summary>
  /// Extends the abstract debug information class for STl with functionality specific for a STX treeview.
  /// </summary>
  internal abstract class DebugUnitSupplierSTLV12_0 : DebugUnitSupplierSTLAndFldBaseV12_0, IDebugValueSupplierSTX
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    protected DebugUnitSupplierSTLV12_0(IDebugInformationFactory debugInformationFactory)
      : base(debugInformationFactory)
    {
    }

    /// <summary>
    /// The FLD debug values, one list per job.
    /// The value lists are managed by jobs, so they are created here and not by the editor.
    /// </summary>
    protected IDictionary<IDebugJob, IList<DebugValueContainerSTLV12_0>> m_DebugValueContainers = new Dictionary<IDebugJob, IList<DebugValueContainerSTLV12_0>>();

    /// <summary>
    /// Debug value information for calls and parameters (!at the moment called auxiliary values).
    /// The value lists are managed by jobs, so they are created here and not by the editor.
    /// </summary>
    private IDictionary<IDebugJob, IList<DebugValueCallParameterContainerSTLV12_0>> m_DebugValueCallParameterList = new Dictionary<IDebugJob, IList<DebugValueCallParameterContainerSTLV12_0>>();

    /// <summary>
    /// One 'calc state' collection per job.
    /// </summary>
    private IDictionary<IDebugJob, DebugStatusRecalculatorFrameSTLV12_0> m_DebugStatusRecalculatorFrame = new Dictionary<IDebugJob, DebugStatusRecalculatorFrameSTLV12_0>();

    /// <summary>
    /// Appends a new job of type IDebugWatchJob
    /// </summary>
    /// <param name="job">A new job to append.</param>
    /// <param name="statementUid">Uid from the IL field of the BRIVOBEX editor widget.</param>
    /// <param name="operandRefId">Uid from the operand field of the BRIVOBEX editor widget.</param>
    /// <param name="requestMask">Request flags to use.</param>
    /// <param name="statusValues">Out: status values from BRIVOBEX editor widget to add.</param>
    /// <returns>Result of the method call.</returns>
    public AppendJobResult AppendJob(IDebugJob job, int statementUid, int operandRefId, AwlRequestFlags requestMask, out IDebugValueSTX[] statusValues)
    {
      // statusValues is assigned first so every early return leaves the out parameter null, as C#
      // requires it set on all paths.
      statusValues = null;

      if (job == null) throw new ArgumentNullException("job");

      // Without an attached compile unit there is no debug information to resolve the statement,
      // so the job is refused rather than stored.
      if (!IsAttachedToCompileUnit)
        return AppendJobResult.NotFound;

      // Only watch jobs are stored; the cast further down relies on this check having passed.
      if (!(job is IDebugWatchJob))
        return AppendJobResult.NotFound;

      CheckDIElementsExist();
      
      // Resolved before any list is touched; the DI element is handed to the container factory
      // below.
      IDebugInformationCollectionKeyProvider diProvider = GetElementDI(statementUid);

      // -------------------- Get Container and add it to the list -------------
      DebugValueContainerSTLV12_0 newContainer = null;
      IList<DebugValueContainerSTLV12_0> debugValueContainerList = null;

      // All values of one job are stored in one list
      // get the current list for the given job
      if (m_DebugValueContainers.ContainsKey(job))
        debugValueContainerList = m_DebugValueContainers[job];
      else
      {
        debugValueContainerList = new List<DebugValueContainerSTLV12_0>();
        // The list is registered under the job before any container exists, so the job keeps an
        // entry even if creation below throws.
        m_DebugValueContainers.Add(job, debugValueContainerList);
      }

      // Both branches above yield a list, so this guard only matters if a null list was stored
      // under the job.
      if (debugValueContainerList == null)
        return AppendJobResult.NotFound;

      // The container is added to the job's list before its values are calculated, so it is
      // released by CleanUp even when the result is not success.
      newContainer = CreateDebugValueContainer(diProvider, statementUid, operandRefId, requestMask);

      // add it to the list
      debugValueContainerList.Add(newContainer);

      // view the status values from widget to client
      statusValues = newContainer.EditorDebugValues;

      // calculate the debug value and return the appropriate AppendJobResult
      return CreateDebugValuesForContainer((IDebugWatchJob)job, newContainer);

    }
    /// <summary>
    /// Create a debug value container for call contd
    /// </summary>
    protected abstract AppendJobResult CreateDebugValueForCallContainer(IDebugWatchJob watchJob, DebugValueCallParameterContainerSTLV12_0 debugValueCallParameterListValue);

    /// <summary>
    /// Create a STL/FBD specific debug value container.
    /// </summary>
    protected abstract DebugValueContainerSTLV12_0 CreateDebugValueContainer(IDebugInformationCollectionKeyProvider diElement, int uid, int operandRefId, AwlRequestFlags requestMask);

    /// <summary>
    /// Calculates the debug values of a container.
    /// </summary>
    protected abstract AppendJobResult CreateDebugValuesForContainer(IDebugWatchJob watchJob, DebugValueContainerSTLV12_0 debugValueContainer);

    /// <summary>
    /// Appends a call type job.
    /// </summary>
    /// <param name="job">Job to add.</param>
    /// <param name="meaning">Call or parameter.</param>
    /// <param name="uid">Uid of instruction.</param>
    /// <param name="actualParameterUid">Definition of meaning. Depends on param #uid#.</param>
    /// <param name="position">Instruction position.</param>
    /// <param name="statusValue">Out: status value for the editor widget.</param>
    /// <returns>Result of the method call.</returns>
    public AppendJobResult AppendJob(IDebugJob job, UIdMeaning meaning, int uid, int actualParameterUid, int position, out IDebugValueSTX statusValue)
    {
      // Like the statement overload, this one accepts only watch jobs; a job that is not an
      // IDebugWatchJob is refused before any container is stored.
      if (job == null)
        throw new ArgumentNullException("job");

      if (!IsAttachedToCompileUnit)
      {
        statusValue = null;
        return AppendJobResult.NotFound;
      }

      // statusValue is always null here, so EditorDebugValue starts as null and only the derived
      // CreateDebugValueForCallContainer can fill it.
      statusValue = null;

      if (!(job is IDebugWatchJob))
        return AppendJobResult.NotFound;

      DebugValueCallParameterContainerSTLV12_0 newContainer = null;
      IList<DebugValueCallParameterContainerSTLV12_0> debugValueCallParameterList = null;

      // All values of one job are stored in one list
      // get the current list for the given job
      if (m_DebugValueCallParameterList.ContainsKey(job))
        debugValueCallParameterList = m_DebugValueCallParameterList[job];
      else
      {
        debugValueCallParameterList = new List<DebugValueCallParameterContainerSTLV12_0>();
        m_DebugValueCallParameterList.Add(job, debugValueCallParameterList);
      }

      // Every call creates a new container, so appending the same uid and position twice yields
      // two entries for the job.
      newContainer = new DebugValueCallParameterContainerSTLV12_0();

      // add it to the list
      debugValueCallParameterList.Add(newContainer);

      // View the debug value struct to the editor widget
      newContainer.Meaning = meaning;
      newContainer.Position = position;
      newContainer.EditorDebugValue = statusValue;
      newContainer.UId = uid;

      // The derived class reads Meaning, Position and UId, so they must be set before this call.
      AppendJobResult appendJobResult = this.CreateDebugValueForCallContainer((IDebugWatchJob)job, newContainer);

      // View the debug value struct to the client
      statusValue = newContainer.EditorDebugValue;

      return appendJobResult;
    }

    /// <summary>
    /// Returns the internal NetUID, which is needed for lists.
    /// </summary>
    /// <param name="SAC">The unique recodable Source-Address-Code which identifies the data source together with the connected statement UID</param>
    /// <returns>The corresponding CodeBlockIdentifier</returns>
    public override int GetNetUId(Int64 SAC)
    {
      if (!IsAttachedToCompileUnit)
        return 0;

      // Runs only after the attach check, so GetElementIds works on existing DI elements.
      CheckDIElementsExist();

      List<int> netUids = this.GetElementIds(SAC);
      // Zero stands for "not found" both here and when nothing is attached.
      if (netUids.Count == 0)
        return 0;

      // When several ids match the SAC, only the first is used.
      return netUids[0];
    }

    /// <summary>
    /// Resets the current debug information when #AttachCompileUnit# was called.
    /// </summary>
    public override void DetachCompileUnit()
    {
      // Base state is reset first; the per-job containers are then disposed, as in CleanUp,
      // and the lists dropped.
      base.DetachCompileUnit();

      foreach (IList<DebugValueContainerSTLV12_0> debugValueContainerList in m_DebugValueContainers.Values)
      {
        foreach (DebugValueContainerSTLV12_0 debugValueContainer in debugValueContainerList)
        {
          if (debugValueContainer != null)
            debugValueContainer.Dispose();
        }
      }

      foreach (IList<DebugValueCallParameterContainerSTLV12_0> debugValueCallParameterList in m_DebugValueCallParameterList.Values)
      {
        foreach (DebugValueCallParameterContainerSTLV12_0 debugValueCallParameterContainer in debugValueCallParameterList)
        {
          if (debugValueCallParameterContainer != null)
            debugValueCallParameterContainer.Dispose();
        }
      }

      m_DebugValueContainers.Clear();
      m_DebugValueCallParameterList.Clear();
    }

    /// <summary>
    /// Recalculates all debug values.        
    /// </summary>
    /// <param name="identDebugValueRecalculationContainer">Container of the ident debug values</param>
    public override void Recalculate(IIdentDebugValueRecalculationContainer identDebugValueRecalculationContainer)
    {
      if (identDebugValueRecalculationContainer == null)
        throw new ArgumentNullException("identDebugValueRecalculationContainer");

      // The job is the key for every per-job dictionary, so a null job cannot be looked up.
      if (identDebugValueRecalculationContainer.DebugJob == null)
        throw new ArgumentException("identDebugValueRecalculationContainer.debugJob is null");

      IDebugJob debugJob = identDebugValueRecalculationContainer.DebugJob;

      IList<DebugValueContainerSTLV12_0> debugValueList = null;
      IList<DebugValueCallParameterContainerSTLV12_0> debugValueCallParameterList = null;
      DebugStatusRecalculatorFrameSTLV12_0 debugStatusRecalculatorStack = null;

      // Get all debug values according to job
      this.m_DebugValueContainers.TryGetValue(debugJob, out debugValueList);
      // TryGetValue leaves either list null when the job has none; both nulls are passed on and
      // handled by the logging step.
      this.m_DebugValueCallParameterList.TryGetValue(debugJob, out debugValueCallParameterList);

      // A frame built here is not stored in the dictionary, so a new frame is built on every
      // recalculation of the job.
      if (!m_DebugStatusRecalculatorFrame.TryGetValue(debugJob, out debugStatusRecalculatorStack))
        debugStatusRecalculatorStack = new DebugStatusRecalculatorFrameSTLV12_0(CompileUnit, IdentCacheFacade, DebugInformationFactory, debugValueList, DIElements);

      // Recalculate (fill) debug status stack 
      if (debugStatusRecalculatorStack != null)
        debugStatusRecalculatorStack.RecalculateNet(IdentDebugValueRecalculationContainer.CreateIdentDebugValueRecalculationContainer(identDebugValueRecalculationContainer, IdentCacheFacade));

      // send editor debug values for logging
      SendEditorDebugValuesForLoggingIfRequired(debugJob, debugValueList, debugValueCallParameterList);
    }

    /// <summary>
    /// Sends to debug values for debug logging.
    /// </summary>
    private void SendEditorDebugValuesForLoggingIfRequired(IDebugJob debugJob, IList<DebugValueContainerSTLV12_0> debugValueList, IList<DebugValueCallParameterContainerSTLV12_0> debugValueCallParameterList)
    {
      // Slot 0 holds statement containers and slot 1 call/parameter containers; an empty list is
      // sent as null.
      object[] editorDebugValues = new object[] 
        { 
          ((debugValueList == null) || (debugValueList.Count == 0)) ? null : debugValueList, 
          ((debugValueCallParameterList == null) || (debugValueCallParameterList.Count == 0)) ? null : debugValueCallParameterList 
        };

      // When both slots are empty the whole array becomes null, so the base receives a single null
      // instead of two.
      if ((editorDebugValues[0] == null) && (editorDebugValues[1] == null))
        editorDebugValues = null;

      base.SendEditorDebugValuesForLoggingIfRequired(CompileUnit, debugJob, editorDebugValues);
    }

    public override void CleanUp(IDebugJob debugJob)
    {
      // Containers are disposed before the list is removed so their editor values are released
      // while still reachable.
      if (m_DebugValueContainers.ContainsKey(debugJob))
      {
        foreach (DebugValueContainerSTLV12_0 debugValueContainer in m_DebugValueContainers[debugJob])
        {
          if (debugValueContainer != null)
            debugValueContainer.Dispose();
        }

        m_DebugValueContainers.Remove(debugJob);
      }

      if (m_DebugValueCallParameterList.ContainsKey(debugJob))
      {
        foreach (DebugValueCallParameterContainerSTLV12_0 debugValueCallParameterContainer in m_DebugValueCallParameterList[debugJob])
        {
          if (debugValueCallParameterContainer != null)
            debugValueCallParameterContainer.Dispose();
        }

        m_DebugValueCallParameterList.Remove(debugJob);
      }

      // Per-job state of this class is removed before the base cleans up its own.
      if (m_DebugStatusRecalculatorFrame.ContainsKey(debugJob))
        m_DebugStatusRecalculatorFrame.Remove(debugJob);

      base.CleanUp(debugJob);
    }
  }
}
