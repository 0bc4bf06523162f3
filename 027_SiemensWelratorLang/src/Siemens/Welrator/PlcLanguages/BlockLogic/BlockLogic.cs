/*
 * Tracks asynchronous online requests and gathers static helpers for PLC online and upload work.
 * AsyncRequest carries an online target, the requested type infos, a caller callback and state,
 * and an error state. It reports completion only through IAsyncResult.IsCompleted and by invoking
 * the callback, since it offers no wait handle. OnlineUtilities holds stateless helpers that check
 * a PLC object against a card reader's client session, relink or rebuild textual references after
 * an upload, load online extension hooks, log an invalid-version warning and read PLC version or
 * scope. AdaptOnlineTRefs relies on a fixed order: read every link and substitute value first,
 * delete the reference, then relink or recreate it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// IAsyncResult implementation whose completion is driven from outside through the Completed
  /// setter rather than by any work it runs itself.
  /// </summary>
  internal class AsyncRequest : IAsyncResult
  {
    // Naechtes wenn das Element freigegeben wird, wird der Callbackdelegate aufgerufen, der dem Aufrufer zugestellt wurde
    // Damit wird dann sein Publisher informiert
    private object m_AsyncStateObject;
    /// <summary>
    /// Held until completion and invoked with this request as its argument; may be null, in which
    /// case completion is only visible through IsCompleted.
    /// </summary>
    private AsyncCallback m_Callback;

    private ICoreObject m_OnlineTarget;
    private IObjectTypeInfoCollection m_DesiredTypes; // Die TypeInfos die nachgeladen wurden

    internal ICoreObject OnlineTarget
    {
      get { return m_OnlineTarget; }
    }

    internal IObjectTypeInfoCollection DesiredTypes
    {
      get { return m_DesiredTypes; }
    }

    /// <summary>
    /// After the Compare this state is passed up to TransmitList
    /// </summary>
    internal OnlineErrorState OnlineErrorState
    {
      get { return m_OnlineErrorState; }
      set { m_OnlineErrorState = value; }
    }

    /// <summary>
    /// Write-only completion switch; assigning true invokes the stored callback synchronously on
    /// the assigning thread, so the callback runs before the setter returns.
    /// </summary>
    internal bool Completed
    {
      set
      {
        m_IsCompleted = true;
        if (value && m_Callback != null)
        {
          // This works because the event parent (like ControllerTarget) stores the callback delegate as private member.
          // That member will keep us from GCing the delegate until we don't return even if PC notification has already garbage
          // collected the delegate target
          m_Callback(this);
        }
      }
    }

    internal AsyncCallback Callback
    {
      get { return m_Callback; }
    }

    /// <summary>
    /// Starts as None and stays so unless a caller assigns a different state after the compare.
    /// </summary>
    private OnlineErrorState m_OnlineErrorState = OnlineErrorState.None;

    #region Constructor

    /// <summary>
    /// Stores all four arguments as given with no null checks, so a null target or type collection
    /// is only noticed by whoever reads them later.
    /// </summary>
    public AsyncRequest(ICoreObject onlineTarget, IObjectTypeInfoCollection desiredTypes, AsyncCallback callback, object state)
    {
      m_Callback = callback;
      m_AsyncStateObject = state;
      m_OnlineTarget = onlineTarget;
      m_DesiredTypes = desiredTypes;
    }

    #endregion

    #region IAsyncResult Members

    object IAsyncResult.AsyncState
    {
      get { return m_AsyncStateObject; }
    }

    /// <summary>
    /// No wait handle is provided, so callers cannot block on this request and must use the
    /// callback or poll IsCompleted.
    /// </summary>
    System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
    {
      get { return null; }
    }

    /// <summary>
    /// Always false because completion is only ever signalled later through the Completed setter.
    /// </summary>
    bool IAsyncResult.CompletedSynchronously
    {
      get { return false; }
    }

    bool IAsyncResult.IsCompleted
    {
      get { return m_IsCompleted; }
    }

    #endregion

    private bool m_IsCompleted;
  }
}
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
  /// <summary>
  /// Stateless helpers; each method takes everything it needs as parameters and keeps nothing
  /// between calls.
  /// </summary>
  internal static class OnlineUtilities
  {
    /// <summary>
    /// Compares the Omsdlc keys for the offline cpu object 
    /// with the online cpu object from a cardSession.
    /// </summary>
    /// <param name="plc1"></param>
    /// <param name="clientSession"></param>
    /// <returns>true if the OmsKeys are ok else false</returns>
    internal static bool CompareOmsCpuFamilyKeysFromCardReader(ICoreObject plc1,
                                                               Automation.OMSPlus.Managed.ClientSession clientSession)
    {
      // Both arguments are required, and a null PLC or session throws instead of returning false.
      if (plc1 == null)
      {
        throw new BlockLogicException("Didn't expect the PLC object to be set to null!");
      }
      if (clientSession == null)
      {
        throw new BlockLogicException(
          "Didn't expect the card reader its client session to be set to null!");
      }
      // The session's project version string is the only source of the vendor and key values
      // compared below, and an empty one is treated as a mismatch.
      string projectVersionString = clientSession.ClientVersion.ProjectVersionString;

      if (string.IsNullOrEmpty(projectVersionString))
      {
        return false;
      }
      string omsVendor = null;
      string omsCPUFamilyKeyStr = null;
      // Fewer than three parts, or a first part other than "1", leaves both values null, so the
      // check below returns false.
      string[] strList = projectVersionString.Split(';');
      if (strList.Length >= 3)
      {
        #region Format of ProjectVersionString 
        //ProjectVersionString = "1;0cb8;405C5E76.BF61.4004.94FA.07C5D35ABD6E";
        //So many values describing value usage:
        //1 - version.
        //0cb8 - omsVendor in hex, so Siemens OMS vendor.
        //405C5E76.BF61.4004.94FA.07C5D35ABD6E - omsCPUFamilyKey
        #endregion
        if (strList[0] == "1") //v1: OMS support
        {
          omsVendor = strList[1];
          omsCPUFamilyKeyStr = strList[2];
        }
      }
      if (string.IsNullOrEmpty(omsVendor) || string.IsNullOrEmpty(omsCPUFamilyKeyStr))
      {
        return false;
      }

      // The key provider is loaded as a DLC from the PLC object, and a missing provider throws
      // rather than reporting a mismatch.
      HwConfiguration.Basics.OmsKeyManager.IOmsKeyProvider omsKeyProv =
        plc1.LoadDlc<HwConfiguration.Basics.OmsKeyManager.IOmsKeyProvider>(
          "Siemens.Simatic.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider");

      if (omsKeyProv == null)
      {
        throw new System.InvalidOperationException("missing DLC for OmsKeyProvider.");
      }

      byte[] onlineCPUKey1;
      bool ret;
      byte[] onlineCPUKey2;
      
      // One key is read from the offline PLC object and the other from the vendor and key strings
      // of the session, both requested as CPU family keys.
      HwConfiguration.Basics.OmsKeyManager.OmsKeyType omsKeyType = omsKeyProv.GetCpuKey(plc1, HwConfiguration.Basics.OmsKeyManager.OmsKeyType.CpuFamilyKey, out onlineCPUKey1);
      HwConfiguration.Basics.OmsKeyManager.OmsKeyType omsKeyType2 = omsKeyProv.GetCpuKey(omsVendor, omsCPUFamilyKeyStr, HwConfiguration.Basics.OmsKeyManager.OmsKeyType.CpuFamilyKey, out onlineCPUKey2);
      // If neither lookup returns a CPU family key, the comparison is skipped and the method
      // returns true; if exactly one does, it returns false.
      if (omsKeyType == HwConfiguration.Basics.OmsKeyManager.OmsKeyType.CpuFamilyKey || omsKeyType2 == HwConfiguration.Basics.OmsKeyManager.OmsKeyType.CpuFamilyKey)
      {
        #region Null checks according to the omsKeyType for omsCPUFamilyKeys
        if (omsKeyType != HwConfiguration.Basics.OmsKeyManager.OmsKeyType.CpuFamilyKey || omsKeyType2 != HwConfiguration.Basics.OmsKeyManager.OmsKeyType.CpuFamilyKey)
        {
          return false;
        }
        if (onlineCPUKey1 == null ||
             onlineCPUKey2 == null)
        {
          return false;
        }
        #endregion
        #region Length checks for omsCPuFamilyKey 
        // Keys of different length fail at once; equal-length keys must match byte for byte, e.g.
        // two 3-byte keys {1,2,3} and {1,2,3} return true, while {1,2,3} and {1,2,4} return false
        // at index 2.
        if (onlineCPUKey1.Length == onlineCPUKey2.Length)
        {
          for (int i = 0; i < onlineCPUKey1.Length; i++)
          {
            if (onlineCPUKey1[i] != onlineCPUKey2[i])
            {
              return false;
            }
          }
          return true;
        }
        else
        {
          return false;
        }
        #endregion
      }
      else
      {
        ret = true;
      }
      return ret;
    }

    /// <summary>
    /// Fixes textual references under the program blocks, user data type and technology object
    /// folders of the offline target after an upload. Each online block or type reference is either
    /// replaced by a matching uploaded object of the same name or rebuilt in its old parent as an
    /// offline-typed reference, with its links carried over.
    /// </summary>
    public static void AdaptOnlineTRefs(ICoreObject offlineTarget,
                                        IDictionary<ICoreObject, ICoreObject> uploadPairs)
    {
      // The target and all three folders are checked before the uploadPairs check, so a missing
      // folder throws even when there is nothing to adapt.
      if (offlineTarget == null)
      {
        throw new BlockLogicException("Upload: offlineTarget is null");
      }
      Siemens.Automation.DomainServices.FolderService.IFolderService folderServ =
        offlineTarget.GetCommonService<Siemens.Automation.DomainServices.FolderService.IFolderService>();
      ICoreObject programBlocksFolder =
        folderServ.GetAppropriateFolder(offlineTarget, Lang.Model.Blocks.CodeBlockData.FullName, false, true);
      if (programBlocksFolder == null)
      {
        throw new BlockLogicException("Upload: programBlocksFolder is null");
      }
      var userDataTypeFolder =
        folderServ.GetAppropriateFolder(
          offlineTarget, Lang.Model.Blocks.UserTypeData.FullName, false, true);
      if (userDataTypeFolder == null)
      {
        throw new BlockLogicException("Upload: userDataTypeFolder is null");
      }
      ICoreObject technologicalObjectsFolder =
        folderServ.GetAppropriateFolder(
          offlineTarget, Lang.Model.Blocks.TechnologicalFeatureData.FullName, false, true);
      if (technologicalObjectsFolder == null)
      {
        throw new BlockLogicException("Upload: technologicalObjectsFolder is null");
      }
      
      if (uploadPairs == null || uploadPairs.Count <= 0)
      {
        return;
      }
      // tRefs and parents are filled in the same order, so parents[k] is always the parent of
      // tRefs[k]; the loop below depends on this pairing.
      List<ICoreObject> tRefs = new List<ICoreObject>();
      List<ICoreObject> parents = new List<ICoreObject>();
      // The references of the user type and technology folders are appended to the program blocks
      // collection, so the whole search below runs over one combined set.
      using (ICoreObjectCollection textualRefs = programBlocksFolder.GetLinkedObjects(Automation.DomainModel.ControllerTargetData.TextualReferences,
                                                              GetLinkedObjectsFlags.IgnoreRootsInWorkspace | /* Performance */
                                                              GetLinkedObjectsFlags.IgnoreMissedResolving))
      {
        if (textualRefs == null)
        {
          throw new BlockLogicException("Upload: Couldn't get collection for textual references");
        }
        using (ICoreObjectCollection textualRefsOfUserTypeData =
          userDataTypeFolder.GetLinkedObjects(
            Automation.DomainModel.ControllerTargetData.TextualReferences,
            GetLinkedObjectsFlags.IgnoreRootsInWorkspace | /* Performance */
            GetLinkedObjectsFlags.IgnoreMissedResolving))
        {
          if (textualRefsOfUserTypeData != null && textualRefsOfUserTypeData.Count >= 1)
          {
            for (int i = textualRefsOfUserTypeData.Count; i > 0; --i)
            {
              textualRefs.Add(textualRefsOfUserTypeData[i - 1]);

              if (textualRefsOfUserTypeData.Count <= 0)
              {
                break;
              }
            }
          }
        }

        using (ICoreObjectCollection textualRefsOfTechnologicalObjectsFolder =
          technologicalObjectsFolder.GetLinkedObjects(
            Automation.DomainModel.ControllerTargetData.TextualReferences,
            GetLinkedObjectsFlags.IgnoreRootsInWorkspace | /* Performance */
            GetLinkedObjectsFlags.IgnoreMissedResolving))
        {
          if (textualRefsOfTechnologicalObjectsFolder != null && textualRefsOfTechnologicalObjectsFolder.Count >= 1)
          {
            for (int i = textualRefsOfTechnologicalObjectsFolder.Count; i > 0; --i)
            {
              textualRefs.Add(textualRefsOfTechnologicalObjectsFolder[i - 1]);

              if (textualRefsOfTechnologicalObjectsFolder.Count <= 0)
              {
                break;
              }
            }
          }
        }

        if (textualRefs.Count <= 0)
        {
          return;
        }
        // Only online data blocks, online code blocks and online user types are kept; any other
        // referenced object is left alone.
        foreach (ICoreObject tRef in textualRefs)
        {
          if (tRef.IsTypeOf(Lang.Model.Blocks.OnlineDataBlockData.FullName) ||
              tRef.IsTypeOf(Lang.Model.Blocks.OnlineCodeBlockData.FullName) ||
              tRef.IsTypeOf(Lang.Model.Blocks.OnlineUserTypeData.FullName))
          {
            tRefs.Add(tRef);
          }
        }
        // Parents are taken now, while the references still exist, because each reference is
        // deleted before a replacement may need its parent.
        foreach (ICoreObject tRef in tRefs)
        {
          parents.Add(tRef.GetParent());
        }
      }
      int targets = tRefs.Count;
      // Walks the filtered references from last to first; the index i - 1 is used for both tRefs
      // and parents.
      for (int i = targets; i > 0; --i)
      {
        // A reference without an ITextualReference service is skipped and neither deleted nor
        // replaced.
        var co = tRefs[i - 1].GetCoreService(typeof (ITextualReference)) as ITextualReference;
        if (co == null)
        {
          continue;
        }

        ICoreObject[] oms = null;
        ICoreObject[] generatedBy = null;
        ICoreObject[] usingBlocks;
        // The blocks that use this reference through the type-operand relation are copied into an
        // array so they can be linked to the replacement after the reference is gone.
        using (ICoreObjectCollection usingBlocksColl = tRefs[i - 1].GetLinkedObjects(Lang.Model.Idents.TypeOperandData.InRelations.SWObjectData2TypeOperandData, GetLinkedObjectsFlags.IgnoreRootsInWorkspace|GetLinkedObjectsFlags.IgnoreMissedResolving))
        {
          usingBlocks = usingBlocksColl.ToArray();
        }
        // Only online data blocks get their IsGeneratedFrom and GeneratedFromMaster links saved;
        // for other kinds oms and generatedBy stay null.
        if (tRefs[i - 1].IsTypeOf(Lang.Model.Blocks.OnlineDataBlockData.FullName))
        {
          using (ICoreObjectCollection gen = tRefs[i - 1].GetLinkedObjects(Lang.Model.Blocks.OnlineDataBlockData.IsGeneratedFrom, GetLinkedObjectsFlags.IgnoreRootsInWorkspace|GetLinkedObjectsFlags.IgnoreMissedResolving))
          {
            oms = gen.ToArray();
          }
          using (ICoreObjectCollection gen = tRefs[i - 1].GetLinkedObjects(Lang.Model.Blocks.OnlineDataBlockData.GeneratedFromMaster, GetLinkedObjectsFlags.IgnoreRootsInWorkspace|GetLinkedObjectsFlags.IgnoreMissedResolving))
          {
            generatedBy = gen.ToArray();
          }
        }
        // The substitute name, subtype and type checks are all read before Delete, because none of
        // them can be taken from the reference afterwards.
        string substName = co.SubstituteName;
        string substType = co.SubstituteObjectSubType;
        bool substituteNotFound = true;
        bool isOnlineTechDb = tRefs[i - 1].IsTypeOf(Lang.Model.Blocks.OnlineTechnologicalDataBlockData.FullName);
        bool isOnlineDb = tRefs[i - 1].IsTypeOf(Lang.Model.Blocks.OnlineDataBlockData.FullName);
        bool isOnlineCodeBlock = tRefs[i - 1].IsTypeOf(Lang.Model.Blocks.OnlineCodeBlockData.FullName);
        bool isOnlineUserType = tRefs[i - 1].IsTypeOf(Lang.Model.Blocks.OnlineUserTypeData.FullName);
        tRefs[i - 1].Delete();
        // Looks for the first uploaded object whose name equals the substitute name; null entries
        // are skipped and the search stops at the first match.
        foreach (ICoreObject obj in uploadPairs.Values)
        {
          if (obj == null)
          {
            continue;
          }
          var coreAtt = obj.GetCoreAttributes();
          if (coreAtt.Name != substName)
          {
            continue;
          }
          substituteNotFound = false;
          // Timestamp changes are locked out and the make level is saved and forced back, so the
          // rename to a shorter or placeholder name and the restore of the real name leave both
          // unchanged.
          var timeStamps = obj.GetIECPLObject().TimeStamps;
          using (timeStamps.LockoutChanges())
          {
            var makeLevel = obj.GetMakeLevel();
            // Allows us to know if the object was deleted
            // By the PC for corruptions
            coreAtt.Name = substName != null && substName.Length > 1
                             ? substName.Substring(0, substName.Length - 1)
                             : "substituteName";
            coreAtt.Name = substName;
            obj.ForceMakeLevel(makeLevel);
            obj.AddLinks(Lang.Model.Idents.TypeOperandData.InRelations.SWObjectData2TypeOperandData, usingBlocks);
          }
          // IsGeneratedFrom links are added only if some were saved, while GeneratedFromMaster
          // links are added only when that array is non-empty, and the loop ends either way.
          if (oms != null && oms.Length != 0)
          {
            obj.AddLinks(Lang.Model.Blocks.OnlineDataBlockData.IsGeneratedFrom, oms);
          }
          if (generatedBy == null || generatedBy.Length == 0)
          {
            break;
          }
          obj.AddLinks(Lang.Model.Blocks.OnlineDataBlockData.GeneratedFromMaster, generatedBy);
          break;
        }
        // A matched uploaded object takes the place of the deleted reference, so no new reference
        // is created.
        if (!substituteNotFound)
        {
          continue;
        }
        // With no match, a new textual reference is created under the saved parent; a null parent
        // throws.
        if (parents[i - 1] == null)
        {
          throw new BlockLogicException("Upload: Parant of TRef could nor be found");
        }
        // The technology data block test comes first in this chain, so an object that passes it
        // takes this branch and is never handled by the data-block branch.
        if (isOnlineTechDb)
        {
          Automation.ObjectFrame.Meta.IObjectTypeInfo typeInfo =
            parents[i - 1].Context.Meta.GetObjectType(Lang.Model.Blocks.TechnologicalDataBlockData.FullName);
          if (typeInfo == null)
          {
            throw new BlockLogicException(
              "Upload: Could'nt get object type info of TechnologicalDataBlockData");
          }
          // The new reference keeps the substitute name and subtype and gets the offline type info
          // in place of the online one.
          var tMatch = parents[i - 1].Context.CreateTextualReference(substName, parents[i - 1], typeInfo, substType);
          if (tMatch == null)
          {
            throw new BlockLogicException(
              "Upload: Could'nt crete textual reference for TechnologicalDataBlockData");
          }
          tMatch.AddLinks(Lang.Model.Idents.TypeOperandData.InRelations.SWObjectData2TypeOperandData, usingBlocks);
          // Unlike the matched-object path, a non-null but empty array still passes these checks
          // here.
          if (oms != null)
          {
            tMatch.AddLinks(Lang.Model.Blocks.OnlineDataBlockData.IsGeneratedFrom, oms);
          }
          if (generatedBy != null)
          {
            tMatch.AddLinks(Lang.Model.Blocks.OnlineDataBlockData.GeneratedFromMaster, generatedBy);
          }
        }
        else if (isOnlineDb)
        {
          Automation.ObjectFrame.Meta.IObjectTypeInfo typeInfo =
            parents[i - 1].Context.Meta.GetObjectType(Lang.Model.Blocks.DataBlockData.FullName);
          if (typeInfo == null)
          {
            throw new BlockLogicException("Upload: Could'nt get object type info of data block data");
          }
          var tMatch = parents[i - 1].Context.CreateTextualReference(substName, parents[i - 1], typeInfo, substType);
          if (tMatch == null)
          {
            throw new BlockLogicException(
              "Upload: Could'nt crete textual reference for data block data");
          }
          tMatch.AddLinks(Lang.Model.Idents.TypeOperandData.InRelations.SWObjectData2TypeOperandData, usingBlocks);
          if (oms != null)
          {
            tMatch.AddLinks(Lang.Model.Blocks.OnlineDataBlockData.IsGeneratedFrom, oms);
          }
          if (generatedBy != null)
          {
            tMatch.AddLinks(Lang.Model.Blocks.OnlineDataBlockData.GeneratedFromMaster, generatedBy);
          }
        }
        else if (isOnlineCodeBlock)
        {
          // Code blocks and user types get back only their using-block links; they never had
          // generated-from links saved.
          Automation.ObjectFrame.Meta.IObjectTypeInfo typeInfo =
            parents[i - 1].Context.Meta.GetObjectType(Lang.Model.Blocks.CodeBlockData.FullName);
          if (typeInfo == null)
          {
            throw new BlockLogicException(
              "Upload: Could'nt get object type info of code block data");
          }
          var tMatch = parents[i - 1].Context.CreateTextualReference(substName, parents[i - 1], typeInfo, substType);
          if (tMatch == null)
          {
            throw new BlockLogicException(
              "Upload: Could'nt crete textual reference for code block data");
          }
          tMatch.AddLinks(Lang.Model.Idents.TypeOperandData.InRelations.SWObjectData2TypeOperandData, usingBlocks);
        }
        else if (isOnlineUserType)
        {
          Automation.ObjectFrame.Meta.IObjectTypeInfo typeInfo =
            parents[i - 1].Context.Meta.GetObjectType(Lang.Model.Blocks.UserTypeData.FullName);
          if (typeInfo == null)
          {
            throw new BlockLogicException("Upload: Could'nt get object type info of user type data");
          }
          var tMatch = parents[i - 1].Context.CreateTextualReference(substName, parents[i - 1], typeInfo, substType);
          if (tMatch == null)
          {
            throw new BlockLogicException(
              "Upload: Could'nt crete textual reference for user type data");
          }
          tMatch.AddLinks(Lang.Model.Idents.TypeOperandData.InRelations.SWObjectData2TypeOperandData, usingBlocks);
        }
      }
    }

    #region Get online hooks

    /// <summary>
    /// Get a list of all configured IECPL extension hooks for the online world
    /// </summary>
    /// <param name="workingContext">the context for loading of the DHOs</param>
    /// <param name="targetObject">the target object where to get the list of hooks for</param>
    /// <returns></returns>
    public static System.Collections.Generic.List<IIECPLOnlineExtensionHook> GetAllOnlineExtensionHooks(
      Automation.Basics.IWorkingContext workingContext, ICoreObject targetObject)
    {
      // Returns null, not an empty list, when the target is null or no compiler description is
      // available, so callers must handle null.
      if (targetObject == null)
      {
        return null; // We don't know were we are, ignore whole process
      }

      // A null working context also leads to the null return below, since no compiler description
      // can be looked up without it.
      ICompilerDescriptionService compilerDescription = (workingContext == null)
        ? null
        : ((IWorkingContextServiceFacade) WorkingContextExtensionFacade.Instance).GetCommonService<ICompilerDescriptionService>(workingContext);

      if (compilerDescription == null)
      {
        return null; // no compiler desc, so no hooks!
      }

      // Each name in the compiler description's hook list is loaded through the DLC manager of the
      // working context.
      System.Collections.Generic.List<string> dhoList = compilerDescription.GetOnlineExtensionHookList(targetObject);
      System.Collections.Generic.List<IIECPLOnlineExtensionHook> hooks =
        new System.Collections.Generic.List<IIECPLOnlineExtensionHook>(dhoList.Count);

      foreach (string dho in dhoList)
      {
        // Names that do not load as an IDlc are skipped without notice.
        Automation.Basics.IDlc dlc = workingContext.DlcManager.Load(dho) as Automation.Basics.IDlc;
        if (dlc != null)
        {
          // A loaded DLC that does not implement IIECPLOnlineExtensionHook throws
          // InvalidCastException here instead of being skipped.
          IIECPLOnlineExtensionHook hook = (IIECPLOnlineExtensionHook) dlc;
          hooks.Add(hook);
        }
      }

      return hooks;
    }

    #endregion

    #region Feedback relevant

    /// <summary>
    /// Logs the invalid online version message for one object, optionally under a parent message.
    /// </summary>
    public static void LogInvalidVersionWarning(Automation.CommonServices.IFeedbackContext feedbackContext,
                                                string name,
                                                Automation.CommonServices.IMessageCell parentMessage = null)
    {
      // The name is wrapped in single quotes and passed as the only message argument, e.g. Main
      // becomes 'Main'.
      Automation.CommonServices.MessageCellParameters par =
        new Automation.CommonServices.MessageCellParameters(
          null, new object[] {"'" + name + "'"});
      // With no feedback context the call does nothing, and the parameters built above are simply
      // dropped.
      if (feedbackContext != null)
      {
        feedbackContext.Log("FeedbackBlocklogic", "BL_INVALID_ONLINE_VERSION",
                            Automation.CommonServices.DisplayStrategy.Both, par, null, parentMessage);
      }
    }

    #endregion

    /// <summary>
    /// Returns the version info only when target info exists and has a controller target; otherwise
    /// null.
    /// </summary>
    public static VelvoTroVersionInfo GetPlcVersionInfo(ICoreObject blockOrTarget)
    {
      ITargetInfoContainer plc = IecplUtilities.GetTargetInfo(blockOrTarget);
      if (plc != null && plc.ControllerTarget != null)
      {
        return plc.VersionInfo;
      }

      return null;
    }

    /// <summary>
    /// Extension method; an object with no target info reports PlcScope.Undefined instead of
    /// throwing.
    /// </summary>
    public static PlcScope GetPlcScope(this ICoreObject coreObject)
    {
      ITargetInfoContainer plc = IecplUtilities.GetTargetInfo(coreObject);
      if (plc == null)
      {
        return PlcScope.Undefined;
      }
      return plc.PlcScope;
    }
  }
}
