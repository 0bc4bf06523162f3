/*
 * Gathers compile feedback for one target into a tree of message cells: the target's root cell,
 * one cell per folder, and one path cell per block hung under its parent folder's cell, plus
 * summary error and warning cells under the root. Callers set the current block and then log; the
 * first log for a block creates or reuses its path cell, cached by core object in a dictionary
 * that also holds the folder cells. A failing first make pass can mark a block for reset, so that
 * a second pass clears the block's old child messages before logging new ones.
 * LogBlockCompileResult and LogAllBlocksAreUpToDate read the collected message classes to produce
 * a MakeState, and Close and the bulk gate dispose tidy up at the end.
 */
namespace Siemens.Welrator.Lang.Make.DOL.Logging;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Compile.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using FeedbackMessageClass = Siemens.Automation.CommonServices.MessageClass;

#pragma warning disable 1591
#pragma warning disable 618 // allow using obsolete members inside implementation

/// <summary>
/// Holds per-run state: the current block, its cached path cell, and the sets of blocks and
/// deferred messages. It is built only through Create, because the constructor is private.
/// </summary>
sealed internal class MakeLogger : IMakeLoggingInternal, IMakeLogging, IMakeDynamicParamBasedLogging
{
 /// <summary>
 /// Rejects null dependencies. It reads the feedback context and display strategy once from the
 /// message path factory and keeps them for all later logging.
 /// </summary>
 private MakeLogger(VELVOTROInfo target, IMessagePathFactory messagePathFactory, IBlockCompileSupport blockCompileSupport)
 {
  if (target == null)
   throw new ArgumentNullException("target");

  if (messagePathFactory == null)
   throw new ArgumentNullException("messagePathFactory");

  if (blockCompileSupport == null)
   throw new ArgumentNullException("blockCompileSupport");

  m_Target = target;
  m_MessagePathFactory = messagePathFactory;
  this.BlockCompileSupport = blockCompileSupport;

  this.FeedbackContext = messagePathFactory.FeedbackContext;
  this.DisplayStrategy = messagePathFactory.DisplayStrategy;

  // The dictionary starts with room for 64 entries and maps both block objects and folder objects
  // to their cells.
  m_LoggedMessages = new PEDictionary<ICoreObject, IMessageCell>(64);
  m_AdditionalMessages = new PEDictionary<ICoreObject, IList<IMessageCell>>();
  m_ResetMessagesOnSecondCompile = new PEHashSet<ICoreObject>();
 }

 public IFeedbackContext FeedbackContext
 {
  get;
  private set;
 }

 public DisplayStrategy DisplayStrategy
 {
  get;
  private set;
 }

 /// <summary>
 /// While the current block has a path cell, new messages go under it. Otherwise they go under the
 /// cell of the current item's parent folder, or under the root cell when there is no current item.
 /// </summary>
 public IMessageCell ParentMessage => m_BlockMessage ?? GetParentMessage(m_CurrentItem?.CoreObject);

 /// <summary>
 /// The root cell is fetched from the factory for the controller target on first use and then
 /// cached.
 /// </summary>
 public IMessageCell RootMessage => m_RootMessage ?? (m_RootMessage = m_MessagePathFactory.GetMessageCell(m_Target.ControllerTarget));

 public IFeedbackService Feedback => m_Target.Services.Feedback;

 public IIECPLObject CurrentItem => m_CurrentItem;

 /// <summary>
 /// This is true only while the block is marked for reset and its path cell has not yet been looked
 /// up again.
 /// </summary>
 public bool ResetMsgOnCompile(ICoreObject block) => m_ResetMessagesOnSecondCompile.Contains(block);

 public static IMakeLoggingInternal Create(VELVOTROInfo target, IMessagePathFactory messagePathFactory, IBlockCompileSupport blockCompileSupport)
 {
  return new MakeLogger(target, messagePathFactory, blockCompileSupport);
 }

 public string MsgCompileSucceeded { get; } = "BL_COMPILE_SUCCEEDED";

 public string MsgCompileFailed { get; } = "BL_COMPILE_FAILED";

 IBlockCompileSupport BlockCompileSupport { get; }

 internal const string c_CompileService_ServiceId = "Automation-DomainServices-CompileService";

 internal const string c_CompilePathMessage_ErrorId = "CompilePathMessage";

 /// <summary>
 /// The UDT folder cell is removed from the active list only if nothing was logged under it, so an
 /// empty folder entry is not left behind. Any open bulk logging gate is disposed after that.
 /// </summary>
 public void Close()
 {
  if (m_UdtFolderMsgCell != null && !m_UdtFolderMsgCell.HasChildren())
  {
   FeedbackContext.ActiveMessageList.Remove(m_UdtFolderMsgCell);
   m_UdtFolderMsgCell = null;
  }
  ResetBulkLogging();
 }

 /// <summary>
 /// Clearing m_BlockMessage makes the next log look up or create the cell for the new block. On a
 /// second loop, for a block marked for reset, the cell is fetched at once, and that lookup clears
 /// its old children and removes the mark.
 /// </summary>
 public void SetCurrentItem(IIECPLObject block, bool isSecondMakeLoop = false)
 {
  m_CurrentItem = block;
  m_BlockMessage = null; // ensure that we fetch proper message

  if (isSecondMakeLoop && block != null && m_ResetMessagesOnSecondCompile.Contains(block.CoreObject))
  {
   GetBlockMessage(); // creates new block message
  }
 }

 public void LogMessage(IIECPLObject block, string messageId, MessageCellParameters messageCellParameters)
 {
  SetCurrentItem(block);
  if (messageId != null)
   LogSingleMessage(messageId, messageCellParameters);
 }

 public void LogSingleMessage(string messageId)
 {
  // m_CurrentItem must be set here, because its CoreObject is read whenever the id matches.
  if (messageId == "BL_ADAPTED_BLOCK_TO_TARGET" && m_ResetMessagesOnSecondCompile.Contains(m_CurrentItem.CoreObject))
  {
   // This message is redundant.
   // Block used elements before were now expired and their versions got adapted therefor.
   return;
  }

  LogSingleMessage(messageId, null);
 }

 public void LogSingleMessage(IIECPLObject block, string messageId)
 {
  SetCurrentItem(block);
  if (messageId != null)
   LogSingleMessage(messageId);
 }

 /// <summary>
 /// msgs must not be null. Each cell is copied into a new cell under the block's path cell.
 /// </summary>
 public void LogMessages(IIECPLObject block, IList<IMessageCell> msgs)
 {
  SetCurrentItem(block);

  foreach (var msg in msgs)
  {
   Log(msg);
  }
 }

 /// <summary>
 /// GetBlockMessage runs first so that ParentMessage resolves to the block's path cell. The message
 /// parameters point navigation to the current item.
 /// </summary>
 public IMessageCell Log(string messageId, params object[] msgParams)
 {
  GetBlockMessage();
  var parameters = new MessageCellParameters(EditObject(), msgParams);
  return Log(null, messageId, parameters);
 }

 public IMessageCell Log(string messageId, MessageCellParameters parameters)
 {
  GetBlockMessage();
  return Log(null, messageId, parameters);
 }

 /// <summary>
 /// A null serviceId falls back to FeedbackBlocklogic. Null parameters are replaced by a navigator
 /// to the current item, and that navigator is itself null when no item is set.
 /// </summary>
 public IMessageCell Log(string serviceId, string messageId, MessageCellParameters parameters)
 {
  parameters ??= new MessageCellParameters(EditObject());

  var messageCell = FeedbackContext.Log(
   serviceId == null ? "FeedbackBlocklogic" : serviceId,
   messageId,
   DisplayStrategy,
   parameters,
   null,
   ParentMessage);

  return messageCell;
 }

 /// <summary>
 /// A null result or an empty message list returns early, so no block path cell is created just for
 /// logging nothing.
 /// </summary>
 void IMakeLogging.LogBlockInterfaceMessages(CompileResult compileResult)
 {
  if (compileResult?.Messages == null || compileResult.Messages.Count == 0)
   return;

  var blockItem = GetBlockMessage();

  compileResult.Messages.AddTo(FeedbackContext, blockItem);
 }

 /// <summary>
 /// The id, navigator and dynamic parameters of the given cell are copied into a new cell under the
 /// block's path cell. The given cell is not inserted itself.
 /// </summary>
 public void Log(IMessageCell msg)
 {
  if (msg == null)
   return;

  var param = new MessageCellParameters(msg.LocationNavigator, msg.DynamicParameters);

  FeedbackContext.Log(
   msg.Id.ServiceId,
   msg.Id.MessageId,
   DisplayStrategy,
   param,
   null,
   GetBlockMessage());
 }

 /// <summary>
 /// When no cell is cached, m_CurrentItem must not be null, because its CoreObject is read.
 /// </summary>
 public IMessageCell GetBlockMessage()
 {
  if (m_BlockMessage == null)
   GetOrCreateBlockMessage(m_CurrentItem);

  return m_BlockMessage;
 }

 /// <summary>
 /// TryGetValue writes straight into the m_BlockMessage field. On a hit the field holds the cached
 /// cell; on a miss a new compile-path cell is logged under the parent folder's cell and cached by
 /// the block's core object.
 /// </summary>
 private void GetOrCreateBlockMessage(IIECPLObject block)
 {
  if (!m_LoggedMessages.TryGetValue(block.CoreObject, out m_BlockMessage))
  {
   var parentMessage = GetParentMessage(block.CoreObject);

   var messageCellParameters = new MessageCellParameters(EditObject(block));

   m_BlockMessage = FeedbackContext.Log(c_CompileService_ServiceId,
                                        c_CompilePathMessage_ErrorId,
                                        DisplayStrategy,
                                        messageCellParameters,
                                        null,
                                        parentMessage);
   m_LoggedMessages.Add(block.CoreObject, m_BlockMessage);
  }
  else
  {
   // Second make ?
   if (m_ResetMessagesOnSecondCompile.Remove(block.CoreObject))
   {
    // remove all childs
    var childsList = m_BlockMessage.ChildrenMessage;
    if (childsList != null)
    {
     while (childsList.Count > 0)
      childsList.RemoveAt(childsList.Count - 1);
    }
   }
  }
 }

 /// <summary>
 /// Marks the given block, or the current item, for reset and returns IdbReferenceError so that a
 /// caller can return it directly as the first pass's state. A null block with no current item
 /// throws.
 /// </summary>
 public MakeState ResetMessagesOnSecondCompile(IIECPLObject block = null)
 {
  m_ResetMessagesOnSecondCompile.Add((block ?? m_CurrentItem).CoreObject);
  return MakeState.IdbReferenceError;
 }

 /// <summary>
 /// The parent folder's cell is taken from the factory once and cached in the same dictionary as
 /// the block cells, so repeated calls for blocks in one folder reuse it.
 /// </summary>
 public IMessageCell GetParentMessage(ICoreObject coreObject)
 {
  if (coreObject == null)
  {
   // The compiler is running for all blocks, thus there is no element in the path.
   // The top folder is the folder of the target itself.
   return RootMessage;
  }

  var parentObject = coreObject.GetParent();

  if (!m_LoggedMessages.TryGetValue(parentObject, out var messageCell))
  {
   // GetMessageCell() can not return null
   messageCell = m_MessagePathFactory.GetMessageCell(parentObject);
   m_LoggedMessages.Add(parentObject, messageCell);
  }

  return messageCell;
 }

 /// <summary>
 /// Runs at most once per logger. The cell belongs to the first child linked to the Types folder;
 /// if the folder or that child is missing, the field stays null and Close has nothing to remove.
 /// </summary>
 public void CreateUdtFolderMsgCell()
 {
  if (m_UdtFolderMsgCell != null)
   return;

  var typesFolder = m_Target.GetFolder(SplFolder.Types);

  var udtFolder = typesFolder?.GetFirstLinkedObject(CoreObject.Children);
  if (udtFolder != null)
   m_UdtFolderMsgCell = GetParentMessage(udtFolder);
 }

 /// <summary>
 /// Created lazily under the root with the GeneralErrorsResX text navigator. Every LogError call
 /// puts its message under this cell.
 /// </summary>
 public IMessageCell SummaryErrorMessage
 {
  get
  {
   if (m_ErrorMessage == null)
   {
    var messageCellParameters = new MessageCellParameters(new TextLocationNavigator("GeneralErrorsResX"));

    m_ErrorMessage = FeedbackContext.Log(c_CompileService_ServiceId,
                                         c_CompilePathMessage_ErrorId,
                                         DisplayStrategy,
                                         messageCellParameters,
                                         null,
                                         RootMessage);
   }
   return m_ErrorMessage;
  }
 }

 /// <summary>
 /// The warning counterpart of SummaryErrorMessage: created lazily under the root with the
 /// GeneralWarningsResX navigator, and used by LogWarning.
 /// </summary>
 public IMessageCell SummaryWarningMessage
 {
  get
  {
   if (m_WarningMessage == null)
   {
    var messageCellParameters = new MessageCellParameters(new TextLocationNavigator("GeneralWarningsResX"));

    m_WarningMessage = FeedbackContext.Log(c_CompileService_ServiceId,
                                           c_CompilePathMessage_ErrorId,
                                           DisplayStrategy,
                                           messageCellParameters,
                                           null,
                                           RootMessage);
   }
   return m_WarningMessage;
  }
 }

 /// <summary>
 /// A null root returns the default MakeState without logging any message. Otherwise, any open bulk
 /// gate refreshes its list view before the folders' children are checked.
 /// </summary>
 public MakeState LogAllBlocksAreUpToDate(IMakeSelection selection, bool finalizeCompilation)
 {
  var allFolders = RootMessage;
  if (allFolders == null)
   return default(MakeState); //return only - no error or success message

  m_BulkLoggingGate?.RefreshMessageListView();

  List<ICoreObject> foldersToCheck;

  // Always add the blocks folder when everything was taken
  if (selection.Scope == MakeScope.AllBlocks && m_Target.HasUnits)
   foldersToCheck = new List<ICoreObject> { m_Target.GetFolder(SplFolder.Blocks), m_Target.ProgramBlocksFolder };
  else
   foldersToCheck = GetFoldersToCheckFromSelection(selection);

  foreach (var folder in foldersToCheck)
  {
   var blockMessage = m_MessagePathFactory.GetMessageCell(folder);
   // only if nothing was compiled and there are no messages, insert one
   if (finalizeCompilation && !blockMessage.HasChildren())
   {
    FeedbackContext.Log("FeedbackBlocklogic", "BL_COMPILE_ALL_BLOCKS_UPTODATE", DisplayStrategy,
                        null, null, blockMessage);
   }
  }

  // The result comes from the root's collected class, so an error anywhere in the tree, including
  // under the summary error cell, gives Error.
  return ContainsError(allFolders) ? MakeState.Error : MakeState.Succeeded;
 }

 /// <summary>
 /// Maps each selected node to a folder to check. Program units folders and plain folders are used
 /// as they are; non-deleted software objects and document handles map to their parent; units map
 /// to their blocks folder through the folder service.
 /// </summary>
 private List<ICoreObject> GetFoldersToCheckFromSelection(IMakeSelection selection)
 {
  var lstFolders = new List<ICoreObject>();
  foreach (var node in selection.SelectedObjects)
  {
   if (node.GetCoreSubtype() == "ProgramUnitsFolder")
   {
    lstFolders.Add(node);
   }
   else if (node.IsTypeOf(FolderData.FullName))
   {
    lstFolders.Add(node);
   }
   else if (node.IsTypeOf(SWObjectData.FullName) && !node.IsDeleted)
   {
    lstFolders.Add(node.GetParent());
   }
   else if (node.IsTypeOf(BaseUnitData.FullName))
   {
    // When the original selection starts with a program units folder whose cell has no children,
    // the unit's parent is added and the loop stops, so later selected nodes are not examined.
    if (selection.OriginalSelection.Count != 0 && selection.OriginalSelection[0].GetCoreSubtype() == "ProgramUnitsFolder")
    {
     // if the initial selected folder had children behind then the selection refers to one of them and we're done, otherwise fall through
     var message = m_MessagePathFactory.GetMessageCell(selection.OriginalSelection[0]);
     if (!message.HasChildren())
     {
      lstFolders.Add(node.GetParent());
      break; // We're done because parent was used for folder search
     }
    }

    lstFolders.Add(GetAppropriateBlocksFolder(selection.PLC, node));
   }
   else if (node.IsTypeOf(DocumentHandleData.FullName) && !node.IsDeleted)
   {
    lstFolders.Add(node.GetParent());
   }
  }

  // When the selection is empty, the intention is to compile everything. So the blocks folder needs to be added
  if (lstFolders.Count == 0)
  {
   lstFolders.Add(m_Target.ProgramBlocksFolder);
  }

  return lstFolders;
 }

 /// <summary>
 /// Message classes compare by order: a collected class at or below OnErrorInProgram counts as an
 /// error.
 /// </summary>
 private static bool ContainsError(IMessageCell parentMessage)
 {
  return parentMessage.CollectFeedbackMessageClass <= FeedbackMessageClass.OnErrorInProgram;
 }

 /// <summary>
 /// A default typeId is replaced by the code block type, so a unit maps to its code block folder.
 /// No folder is created, because createIfNotExisting stays false unless passed.
 /// </summary>
 private static ICoreObject GetAppropriateBlocksFolder(VELVOTROInfo plc, ICoreObject targetOrUnit, TypeId typeId = default, bool createIfNotExisting = false)
 {
  if (typeId == default)
  {
   typeId = CodeBlockData.TypeId;
  }

  var objectType = targetOrUnit.Context.Meta.GetObjectType(typeId);
  var service = plc.Services.Get<IFolderService>();
  var folder = service.GetAppropriateFolder(targetOrUnit, objectType, createIfNotExisting);
  return folder;
 }

 /// <summary>
 /// Any earlier gate is disposed before a new one is opened. Disposing the returned object, or
 /// calling Close, disposes the gate again through ResetBulkLogging.
 /// </summary>
 public IDisposable CreateBulkLoggingGate()
 {
  ResetBulkLogging(); // Just to be safe
  m_BulkLoggingGate = FeedbackContext.CreateBulkLoggingGate();
  return OnDispose.Invoke(ResetBulkLogging);
 }

 private void ResetBulkLogging()
 {
  m_BulkLoggingGate?.Dispose();
  m_BulkLoggingGate = null;
 }

 /// <summary>
 /// Logs a message with a target navigator and add field replacement parameters
 /// </summary>
 /// <param name="msgId">Message Id</param>
 /// <param name="locNav">Target location navigator</param>
 /// <param name="msgParam">field replacement parameters</param>
 /// <returns>Make state</returns>
 public MakeState LogError(string msgId, ILocationNavigator locNav, params object[] msgParam)
 {
  var parameters = new MessageCellParameters(locNav, msgParam);

  return LogError(msgId, parameters);
 }

 public MakeState LogError(string msgId, MessageCellParameters parameter = null)
 {
  const string serviceId = "FeedbackBlocklogic";

  return LogError(serviceId, msgId, parameter);
 }

 /// <summary>
 /// The message goes under the summary error cell, not under a block's cell, and the result is
 /// always Error.
 /// </summary>
 public MakeState LogError(string serviceId, string msgId, MessageCellParameters parameter = null)
 {
  var m = FeedbackContext.Log(serviceId, msgId, DisplayStrategy, parameter, null, SummaryErrorMessage);
  return MakeState.Error;
 }

 public MakeState LogWarning(string msgId, ILocationNavigator locNav, params object[] msgParam)
 {
  var parameters = new MessageCellParameters(locNav, msgParam);

  return LogWarning(msgId, parameters);
 }

 /// <summary>
 /// The message goes under the summary warning cell with the FeedbackBlocklogic service, and the
 /// result is always Warning.
 /// </summary>
 public MakeState LogWarning(string msgId, MessageCellParameters parameter = null)
 {
  const string serviceId = "FeedbackBlocklogic";
  var m = FeedbackContext.Log(serviceId, msgId, DisplayStrategy, parameter, null, SummaryWarningMessage);
  return MakeState.Warning;
 }

 /// <summary>
 /// Makes the given cell the current block's cached entry and removes any earlier entry for that
 /// block from the active message list.
 /// </summary>
 private void RememberLoggedMessage(IMessageCell messageCell)
 {
  // Remove prior log message
  var b = m_CurrentItem.CoreObject;
  if (m_LoggedMessages.TryGetValue(b, out var mm))
  {
   FeedbackContext.ActiveMessageList.Remove(mm);
  }

  // Add new log message
  m_LoggedMessages[b] = messageCell;
 }

 /// <summary>
 /// Empty input returns before the null check on block, so a null block with no messages is
 /// accepted. The caller's list itself is stored. A read-only list, such as the one-element array
 /// from RecordAdditionalMessage, is copied into a List before a later call appends to it.
 /// </summary>
 public void RecordAdditionalMessages(ICoreObject block, IList<IMessageCell> msg)
 {
  if (msg == null || msg.Count == 0)
   return;

  if (block == null)
   throw new ArgumentNullException("block");

  if (m_AdditionalMessages.TryGetValue(block, out var messages))
  {
   if (messages.IsReadOnly)
   {
    messages = new List<IMessageCell>(messages);
    m_AdditionalMessages[block] = messages;
   }

   messages.AddRange(msg);
  }
  else
  {
   m_AdditionalMessages[block] = msg;
  }
 }

 public void RecordAdditionalMessage(IIECPLObject block, string msgId, ILocationNavigator locNav, params object[] msgParams)
 {
  const string serviceId = "FeedbackBlocklogic";
  MessageCellParameters parameters = new(locNav, msgParams);
  var message = Feedback.CreateMessageCell(serviceId, msgId, null, parameters); // null --> msg string will be resolved later
  RecordAdditionalMessages(block?.CoreObject, new[] { message });
 }

 /// <summary>
 /// The loop uses m_BlockMessage as its out target and Log(msg) logs under it, so the field is
 /// saved first and restored afterwards. With a selection, a block that has no cell is skipped when
 /// the scope is SingleBlock or lower, or when the block is outside the selection. With a null
 /// selection, its cell is created.
 /// </summary>
 public void FlushAdditionalMessages(IMakeSelection selection)
 {
  var currentBlockMessage = m_BlockMessage;
  foreach (var pair in m_AdditionalMessages)
  {
   if (!m_LoggedMessages.TryGetValue(pair.Key, out m_BlockMessage))
   {
    if (selection != null && (selection.Scope <= MakeScope.SingleBlock || !selection.InSelection(pair.Key)))
     continue;

    GetOrCreateBlockMessage(IecplUtilities.GetIECPLObject(pair.Key));
   }

   foreach (var msg in pair.Value)
   {
    Log(msg);
   }
  }
  m_BlockMessage = currentBlockMessage;
 }

 public IIecplFeedbackContext GetIecplFeedbackContext()
 {
  // This lazy creation is required, because the feedback service has to be
  // initialized, which is not the case in the MakeLogger constructor

  return m_IecplFeedbackContext ??= BlockCompileSupport.CreateIIecplFeedbackContext(this);
 }

 /// <summary>
 /// Returns null when neither a block nor a current item is set.
 /// </summary>
 public ILocationNavigator EditObject(IIECPLObject block = null)
 {
  var item = block ?? m_CurrentItem;
  if (item != null)
   return new BlockLocationNavigator(item);
  return null;
 }

 /// <summary>
 /// A negative netId or the SDBL language gives a plain block navigator with empty text. Otherwise
 /// the network number is the 1-based index of the compile unit, or 0 if the unit is not found. For
 /// example, if the unit at index 2 is found, the heading text gets 3.
 /// </summary>
 public ILocationNavigator EditNetwork(ICodeBlock codeBlock, int netId, int uid)
 {
  if (codeBlock == null) throw new ArgumentNullException("codeBlock");

  if (netId < 0 || codeBlock.Language == ProgrammingLanguage.SDBL)
  {
   return new BlockLocationNavigator(codeBlock, string.Empty);
  }

  var cus = codeBlock.CompileUnits;
  var cu = cus.TryGetCompileUnit(netId);
  var nw = cu != null ? cus.IndexOf(cu) + 1 : 0;
  var locationText = GetResString("HeadingNetworkLocationText", nw);

  var args = new NameObjectCollection()
             {
              { "NetId", netId },
              { "UId", uid }
             };
  return RunCommand("Application.EditObject", locationText, codeBlock.CoreObject, args);
 }

 public ILocationNavigator GotoPNV(IIECPLObject block = null, string name = null)
 {
  return new SelectBlockInPnvLocationNavigator(block ?? m_CurrentItem, name);
 }

 public ILocationNavigator RunCommand(string commandId, MultiLanguageString locationText = null, object commandTarget = null, NameObjectCollection commandArgs = null)
 {
  return new GenericLocationNavigator(commandId, commandTarget, locationText, commandArgs);
 }

 /// <summary>
 /// When no cell is cached, the current item must be set. A cell found in the dictionary is kept in
 /// m_BlockMessage for later calls.
 /// </summary>
 public MakeState CheckMessagesForError()
 {
  if (m_BlockMessage == null && !m_LoggedMessages.TryGetValue(m_CurrentItem.CoreObject, out m_BlockMessage))
   return MakeState.Succeeded; // no messages -> no error

  if (ContainsError(m_BlockMessage))
  {
   return MakeState.Error;
  }

  return MakeState.Succeeded;
 }

 /// <summary>
 /// Logs a result and suffixes success messages.
 /// </summary>
 /// <param name="res">The result</param>
 /// <param name="isFirstMakeLoop">Is true when a second make is expected before the final result;
 /// a failure logging is put off until final result.</param>
 /// <returns>MakeState to immediately return from a make method.</returns>
 public MakeState LogBlockCompileResult(MakeState res, bool isFirstMakeLoop = false)
 {
  var success = res <= MakeState.Succeeded;

  // If nothing was compiled and there are no messages, insert "Succeeded" or "Failed" message
  if (m_BlockMessage == null && !m_LoggedMessages.TryGetValue(m_CurrentItem.CoreObject, out m_BlockMessage))
  {
   // test only
   if (success && WorkingContextExtensionFacade.Instance.IsUnderTest(m_Target.Services.Get<IWorkingContext>()))
   {
    m_BlockMessage = GetBlockMessage();
   }
   else
   {
    if (!success && isFirstMakeLoop)
     return ResetMessagesOnSecondCompile();

    LogSingleMessage(success ? MsgCompileSucceeded : MsgCompileFailed);
    return res;
   }
  }

  // An error under the block's cell on a first pass, where every error is in the second-run list,
  // marks the block for reset instead of returning Error.
  if (ContainsError(m_BlockMessage))
  {
   if (isFirstMakeLoop && ChildMessagesContainOnlyIdbRelevantErrors(m_BlockMessage))
   {
    // Expected error that will be resolved after second make
    return ResetMessagesOnSecondCompile();
   }
   return MakeState.Error; // more than one error
  }

  // Failure without logged errors gets a reset on the first pass. On a later pass it gets a failed
  // message under the block and returns Error.
  if (!success)
  {
   if (isFirstMakeLoop) // always expectable after non-Basic Source compile
    return ResetMessagesOnSecondCompile();

   Log(MsgCompileFailed);
   return MakeState.Error;
  }

  // all fine
  if (string.IsNullOrEmpty(m_BlockMessage.Text?.ToString(CultureInfo.InvariantCulture)))
   AppendSuccessMessage(isFirstMakeLoop);

  return res;
 }

 /// <summary>
 /// A childless block cell gets the success text set on the cell itself. With children, a success
 /// child is appended, except on a final pass whose last child already is one; on a first pass the
 /// success child is always appended.
 /// </summary>
 private void AppendSuccessMessage(bool isFirstMakeLoop)
 {
  // If no child exists create the success message as text of parent
  if (!m_BlockMessage.HasChildren())
  {
   var messageString = GetFeedbackString(MsgCompileSucceeded);
   UpdateMessage(m_BlockMessage, messageString);
   return;
  }

  if (!isFirstMakeLoop)
  {
   // if there are child messages, create a success child message
   // unless there is a success msg already on the bottom of the child list
   // can happen when programmatic creation leads to multiple calls and if
   // after retractable block creation.

   var children = m_BlockMessage.ChildrenMessage;
   var lastMsg = children[children.Count-1];
   if(lastMsg.Id.MessageId == MsgCompileSucceeded)
    return;
  }
  Log(MsgCompileSucceeded, new MessageCellParameters((ILocationNavigator)null));
 }

 // typical error for objects in non-consistent IDBs etc.
 private readonly static string[] s_ErrorIDsIndicateSecondMakeRun = new[]
                                                                    {
                                                                     "604-4545"
                                                                    };

 /// <summary>
 /// Children whose class is above OnErrorInProgram are skipped. Any error child whose id is not in
 /// the list gives false, and a block with no error children gives true.
 /// </summary>
 private static bool ChildMessagesContainOnlyIdbRelevantErrors(IMessageCell blockMessage)
 {
  foreach (IMessageCell childMessage in blockMessage.ChildrenMessage)
  {
   if (childMessage.FeedbackMessageClass > FeedbackMessageClass.OnErrorInProgram)
     continue;

   var childError = string.Format("{0}-{1}", childMessage.ServiceNumber, childMessage.MessageNumber);
   if (!s_ErrorIDsIndicateSecondMakeRun.Contains(childError))
    return false;
  }

  return true;
 }

 /// <summary>
 /// Update a messageCell with a specified localized string with replacing all old
 /// string values
 /// </summary>
 /// <param name="message">The message to update</param>
 /// <param name="messageString">The new localized message string to set</param>
 private static void UpdateMessage(IMessageCell message, MultiLanguageString messageString)
 {
  if (message.ParentMessage != null)
  {
   var updateParams =
    new Automation.CommonServices.FeedbackService.NotificationUpdateParameters()
    {
     AlternateMessageName = "AlternateMessagePlaceholder",
     CoreTextParams = new MultiLanguageString[] { messageString }
    };
   // If parent msgCell exists use parentMsgCell.childrenMessage to update, because
   // *only* in this case the messagecells indention is ok
   message.ParentMessage.ChildrenMessage.Update(message, updateParams);
  }
 }

 /// <summary>
 /// On a second loop the block is treated as compiled successfully. Otherwise an adapted message is
 /// logged, worded for a user data type or for a block.
 /// </summary>
 public void LogBlockAdaptedMessage(bool isSecondMakeLoop)
 {
  if (isSecondMakeLoop)
   LogBlockCompileResult(MakeState.Succeeded);
  else
   LogSingleMessage(CurrentItem is IUserDataType ? "BL_ADAPTED_TYPE_TO_TARGET" : "BL_ADAPTED_BLOCK_TO_TARGET");
 }

 /// <summary>
 /// Both string helpers use the same resource assembly, and differ only in the resource table: the
 /// menu table here and the feedback table below.
 /// </summary>
 public static MultiLanguageString GetResString(string menuResourceId, params object[] parameters)
 {
  return new MultiLanguageString(menuResourceId, "Siemens.Simatic.Lang.BlockLogic",
                                 "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", parameters);
 }

 public static MultiLanguageString GetFeedbackString(string feedbackResourceId, params object[] parameters)
 {
  return new MultiLanguageString(feedbackResourceId, "Siemens.Simatic.Lang.BlockLogic",
                                 "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic", parameters);
 }

 /// <summary>
 /// When the block has no cell yet, this message is logged under the parent folder's cell and then
 /// becomes the block's own entry.
 /// </summary>
 private void LogSingleMessage(string messageId, MessageCellParameters messageCellParameters)
 {
  var msg = Log(null, messageId, messageCellParameters);
  if (m_BlockMessage == null)
  {
   RememberLoggedMessage(msg);
   m_BlockMessage = msg;
  }
 }

 private readonly VELVOTROInfo m_Target;
 private readonly IMessagePathFactory m_MessagePathFactory;
 private IIECPLObject m_CurrentItem;
 private IMessageCell m_RootMessage;
 /// <summary>
 /// Holds the current block's path cell, or the message that stands in for it, and is null after
 /// SetCurrentItem until the next lookup.
 /// </summary>
 private IMessageCell m_BlockMessage;
 private IMessageCell m_ErrorMessage;
 private IMessageCell m_WarningMessage;
 private readonly PEDictionary<ICoreObject, IMessageCell> m_LoggedMessages;
 private readonly PEDictionary<ICoreObject, IList<IMessageCell>> m_AdditionalMessages;
 /// <summary>
 /// Blocks whose child messages are cleared at the next path-cell lookup.
 /// </summary>
 private readonly PEHashSet<ICoreObject> m_ResetMessagesOnSecondCompile;
 private IIecplFeedbackContext m_IecplFeedbackContext;
 /// <summary>
 /// Set only by CreateUdtFolderMsgCell, and removed by Close when nothing was logged under it.
 /// </summary>
 private IMessageCell m_UdtFolderMsgCell;
 private IBulkLoggingGate m_BulkLoggingGate;
}
