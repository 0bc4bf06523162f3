/*
 * Maps technological objects and their subtype strings to service ids, portal view command ids,
 * command/editor frame pairs and per-subtype flags. It does this through a
 * TechnologicalServiceMeta that each query method reads lazily on first use. The class also acts
 * as a command target: Execute dispatches on the command id to property setting, to creation of
 * technological data blocks from system library elements, to export checks, to creation from
 * master copies and to parameter value reads. Creation resolves a library element, copies it into
 * the project and then asks the block service for a data block. Classify hands the object to the
 * service Dlc registered for its subtype. Attach must run before Classify and SetProperty can use
 * the working context, and after Detach the guarded lifecycle members throw
 * ObjectDisposedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.CommandHandling.Openness;
using Siemens.Automation.Multiuser.Classification;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.MetaInformation;
using Siemens.Automation.Openness.Mapper;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.HwCatalog;
using Siemens.Welrator.Lang.BlockEditorFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.TechnologicalService.Logging;
using Siemens.Welrator.PlcLanguages.TechnologicalService.MultiUser;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;


namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    using IECPLInstructionProxyData = Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData;
    using LibraryTypeData = Siemens.Automation.DomainModel.LibraryTypeData;
    using Toolbox = Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    // The toolbox's GetService, where the stand-ins' one of the same form is visible too.
    using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcExtensions;


    /// <summary>
    /// Technological Service class
    /// </summary>
    internal class TechnologicalService : IDlc, ITechnologicalService, IObjectClassifier, ICommandTarget
    {
        #region Fields

        /// <summary>
        /// Fixed by the constructor and handed out unchanged by IDlc.ClassName.
        /// </summary>
        private readonly string m_ClassName;    // Identifies this Dlc class

        /// <summary>
        /// Null until Attach stores the context. Classify loads per-subtype service Dlcs through
        /// it, and SetProperty asks it for the project language.
        /// </summary>
        private IWorkingContext m_WorkingContext;   // stores the dlc working context

        /// <summary>
        /// Once set it is never cleared, so the instance cannot be attached or cloned again after
        /// Detach.
        /// </summary>
        private bool m_DetachCalled = false;        // indicates that detach has been called

        /// <summary>
        /// Backing field for TechServiceMeta. Each instance, clones included, gets its own, so
        /// metadata is read once per instance.
        /// </summary>
        private TechnologicalServiceMeta m_TechnologicalServiceMeta;    // meta information about Technological Objects

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the TechnologicalServiceMeta
        /// </summary>
        public TechnologicalServiceMeta TechServiceMeta
        {
            // Every query method below checks MetaRead and calls ReadMeta itself, so this getter
            // only has to supply the holder.
            get
            {
                // Created on first access and reused afterwards, so a ReadMeta done by one query
                // serves all later queries.
                if (this.m_TechnologicalServiceMeta == null)
                {
                    this.m_TechnologicalServiceMeta = new TechnologicalServiceMeta();
                }
                return this.m_TechnologicalServiceMeta;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        private TechnologicalService()
        {
            // Full type name string exposed through IDlc.ClassName.
            this.m_ClassName = "Siemens.Welrator.PlcLanguages.TechnologicalService.TechnologicalService";
        }
        #endregion

        #region IDlc Members

        /// <summary>
        /// Attaching the Dlc before usage
        /// </summary>
        /// <param name="workingContext">WorkingContext</param>
        /// <returns>true = ok, false = failed</returns>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            // Attaching a detached instance throws instead of reviving it.
            this.CheckForDetach();
            
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // The context is only stored here; any non-null context yields true.
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Beyond the detach guard there is no post-attach work.
        /// </summary>
        void IDlc.PostAttach()
        {
            this.CheckForDetach();
        }

        /// <summary>
        /// Nothing needs releasing before detach.
        /// </summary>
        void IDlc.PreDetach()
        {
        }

        PreDetachResults IDlc.CanUnload
        {
            // Unloading is never vetoed.
            get { return PreDetachResults.OK; }
        }

        void IDlc.Detach()
        {
            // Only raises the flag. The stored context stays, but the WorkingContext getter and
            // the guarded members throw from now on.
            this.m_DetachCalled = true;
        }

        /// <summary>
        /// Returns a separate, fully attached instance instead of sharing this one's state.
        /// </summary>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            this.CheckForDetach();

            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // A new instance starts with an empty meta cache, so the clone reads metadata again on
            // its first query.
            IDlc dlc = new TechnologicalService();

            // Attach returns true for every non-null context, so PostAttach runs in practice
            // whenever the null check above passed.
            if (dlc.Attach(workingContext))
            {
                dlc.PostAttach();
            }

            return dlc;
        }

        string IDlc.ClassName
        {
            get { return this.m_ClassName; }
        }

        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                // Reading the context after Detach throws ObjectDisposedException.
                this.CheckForDetach();
                return this.m_WorkingContext;
            }
        }
        #endregion

        /// <summary>
        /// Returns the command id for portal view for the given core object.
        /// </summary>
        /// <param name="coreObject"><see cref="ICoreObject"/> for which the command id is returned.</param>
        /// <returns>command id for portal view.</returns>
        public string GetPortalViewCommandId(ICoreObject coreObject)
        {
            // The lookup below needs an object, so null is rejected up front.
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Metadata is read on the first query only. Every later call finds MetaRead set and
            // skips the read.
            if (!this.TechServiceMeta.MetaRead)
            {
                this.TechServiceMeta.ReadMeta();
            }

            if (this.TechServiceMeta.TryGetPortalViewCommanId(coreObject, out string commandId))
            {
                return commandId;
            }

            // A missing entry gives an empty string, not null, so callers test with IsNullOrEmpty.
            return string.Empty;
        }

        /// <summary>
        /// Get Service for given coreObject
        /// </summary>
        /// <param name="coreObject">Technological Object</param>
        /// <returns>Service Id</returns>
        public string GetServiceId(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Same lazy metadata read as the other lookups.
            if (!this.TechServiceMeta.MetaRead)
            {
                this.TechServiceMeta.ReadMeta();
            }

            // Lookup by object; an unknown object gives an empty string below.
            if (this.TechServiceMeta.TryGetServiceId(coreObject, out string serviceId))
            {
                return serviceId;
            }

            return string.Empty;
        }

        public string GetServiceId(string subType)
        {
            if (subType == null)
            {
                throw new ArgumentNullException(nameof(subType));
            }

            if (!this.TechServiceMeta.MetaRead)
            {
                this.TechServiceMeta.ReadMeta();
            }

            // The subtype is normalised first, so "FB.X" is looked up as "DB.X" and gets the same
            // service as the instance DB. Strings not starting with "FB." pass through unchanged,
            // such as the full keys built in CreateTO and Execute.
            if (this.TechServiceMeta.TryGetServiceId(GetConsistentSubType(subType), out string serviceId))
            {
                return serviceId;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the pairs of command id and editor frame id for the given core object.
        /// </summary>
        /// <param name="coreObject">Technological Object</param>
        /// <returns>dictionary of command id and editor frame id pairs.</returns>
        public IDictionary<string, string> GetCommandIdEditorFrameIdPairs(ICoreObject coreObject)
        {
            // The cast to object picks the private overload, which accepts either a core object or
            // a key string; GetCommandId relies on the string form.
            return this.GetCommandIdEditorFrameIdPairs((object)coreObject);
        }

        /// <summary>
        /// Return a dictionary with command id - editor frame id pairs for the given core object or service id.
        /// </summary>
        /// <param name="coreObject">Object or service id</param>
        /// <returns>dictionary of command id and editor frame id pairs</returns>
        private IDictionary<string, string> GetCommandIdEditorFrameIdPairs(object coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // Same lazy metadata read as the public lookups.
            if (!this.TechServiceMeta.MetaRead)
            {
                this.TechServiceMeta.ReadMeta();
            }

            // The meta lookup receives whatever was passed: an ICoreObject from the public
            // overload or a full key string from GetCommandId.
            if (this.TechServiceMeta.TryGetCommandIdEditorFrameIdPairs(coreObject, out IDictionary<string, string> commandIdEditorFrameIdPairs))
            {
                return commandIdEditorFrameIdPairs;
            }
            // Unlike the string lookups this returns null when nothing is found, and GetCommandId
            // tests for exactly that.
            return null;
        }

        /// <summary>
        /// Returns the technological objects with support for global search.
        /// </summary>
        /// <returns>List of subtypes with support for global search.</returns>
        public IEnumerable<string> GetGlobalSearchSupportingSubTypes()
        {
            if (!this.TechServiceMeta.MetaRead)
            {
                this.TechServiceMeta.ReadMeta();
            }

            // Materialised once so it can be enumerated and searched with Contains repeatedly.
            var globalSearchSupportingSubTypes = this.TechServiceMeta.GetGlobalSearchSupportingSubTypes().ToList();
            // A separate result list, so the FB entries added below never show up in the list that
            // the Contains check searches.
            var globalSearchSupportingSubTypesNames = new List<string>();
            globalSearchSupportingSubTypesNames.AddRange(globalSearchSupportingSubTypes);

            // With no supporting subtypes the empty copy is returned and no FB names are derived.
            if (globalSearchSupportingSubTypes.IsNullOrEmpty())
            {
                return globalSearchSupportingSubTypesNames;
            }

            foreach (var globalSearchSupportingSubType in globalSearchSupportingSubTypes)
            {
                // Only instance-DB subtypes produce an extra entry; example "DB.X" yields "FB.X"
                // by swapping the three-character prefix.
                if (globalSearchSupportingSubType.StartsWith("DB."))
                {
                    var instanceFbSubType = "FB." + globalSearchSupportingSubType.Substring(3);
                    // The FB name is added only when the source list lacks it and the
                    // CommandObjectTypes lookup finds an entry for the full DB key. An existing
                    // "FB.X" is therefore never listed twice.
                    if (globalSearchSupportingSubTypes.Contains(instanceFbSubType) == false && this.TechServiceMeta.CommandObjectTypes.TryGetHasMultiInstanceSupport("Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData." + globalSearchSupportingSubType, out var multiInstanceSupported))
                    {
                        globalSearchSupportingSubTypesNames.Add(instanceFbSubType);
                    }
                }
            }

            return globalSearchSupportingSubTypesNames;
        }

        public bool HasMultiInstanceSupport(string subType)
        {
            // Null and empty both raise ArgumentNullException.
            if (string.IsNullOrEmpty(subType))
            {
                throw new ArgumentNullException(nameof(subType));
            }

            // Same lazy metadata read as the other lookups.
            if (!this.TechServiceMeta.MetaRead)
            {
                this.TechServiceMeta.ReadMeta();
            }

            // The key is the full TechnologicalDataBlockData name plus the normalised subtype.
            // Example: "FB.X" becomes
            // "Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData.DB.X".
            if (this.TechServiceMeta.TryGetHasMultiInstanceSupport("Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData." + GetConsistentSubType(subType), out bool hasMultiInstanceSupport))
            {
                return hasMultiInstanceSupport;
            }
            // Subtypes without an entry count as not supporting multi-instance.
            return false;
        }

        public bool AllowReplaceEditor(string subType, string editorFrameId)
        {
            // Both arguments must be non-empty; either null or "" raises ArgumentNullException.
            if (string.IsNullOrEmpty(subType))
            {
                throw new ArgumentNullException(nameof(subType));
            }
            if (string.IsNullOrEmpty(editorFrameId))
            {
                throw new ArgumentNullException(nameof(editorFrameId));
            }

            if (!this.TechServiceMeta.MetaRead)
            {
                this.TechServiceMeta.ReadMeta();
            }

            // Same key scheme as HasMultiInstanceSupport, with the editor frame id added as a
            // second lookup criterion.
            if (this.TechServiceMeta.TryGetAllowReplaceEditor("Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData." + GetConsistentSubType(subType), editorFrameId, out bool allowReplaceEditor))
            {
                return allowReplaceEditor;
            }
            // No entry means replacement is not allowed.
            return false;
        }

        public string GetCommandId(string subType, string category)
        {
            // The key is built with the same full-name prefix and FB-to-DB normalisation as the
            // other subtype queries.
            var commandIdEditorFrameIdPairs = GetCommandIdEditorFrameIdPairs((object)("Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData." + GetConsistentSubType(subType)));

            // No pairs for this subtype gives an empty string.
            if (commandIdEditorFrameIdPairs == null)
            {
                return string.Empty;
            }

            // Returns the first command id containing the category text (an ordinal,
            // case-sensitive substring test) in the dictionary's enumeration order. If no key
            // matches, FirstOrDefault yields null rather than an empty string.
            return commandIdEditorFrameIdPairs.Where(pair => pair.Key.Contains(category)).Select(pair => pair.Key).FirstOrDefault();
        }

        /// <summary>
        /// Check if Technological Service was detached
        /// </summary>
        private void CheckForDetach()
        {
            // Guard for the lifecycle members that must not run after Detach.
            if (m_DetachCalled)
            {
                throw new ObjectDisposedException("Class TechnologicalService", "Detach already called");
            }
        }

        private static string GetConsistentSubType(string subType)
        {
            // Example: "FB.X" becomes "DB.X"; "DB.X" and any other text are returned as given.
            if (subType.StartsWith("FB."))
            {
                subType = "DB." + subType.Substring(3); //Get same service as for the corresponding instance DB.
            }

            return subType;
        }

        /// <summary>
        /// Decides whether a master copy may be created here: every contained core object must be a
        /// TechnologicalDataBlockData or a derived type.
        /// </summary>
        private static bool IsMasterCopyTypeSupported(IMasterCopy masterCopy)
        {
            // An empty master copy contains nothing to reject, so it passes.
            foreach (ICoreObject o in masterCopy.GetCoreObjectContent())
            {
                if (!o.IsTypeOf(typeof(Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the library paste command that CreateFromMasterCopy executes; the master copy is
        /// both the context object and the only command object.
        /// </summary>
        private static ICommand CreatePasteMasterCopyCommand(ICommandProcessor commandProcessor, ICoreObject masterCopyObject, MasterCopyMode masterCopyMode, ICoreObject target, IMapper mapper)
        {
            const string commandId = "Engineering.Library.PasteMasterCopy";
            ICommand command = commandProcessor.CreateCommand(commandId);
            command.ContextObject = masterCopyObject;
            command.CommandObjects = new[] { command.ContextObject };
            // ActionName and the Parameters list with copyMode and target are the argument names
            // the paste command receives; the mapper is passed through unchanged.
            command.Arguments["ActionName"] = "CopyTo";
            command.Arguments["Parameters"] = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("copyMode", masterCopyMode),
                new KeyValuePair<string, object>("target", target)
            };
            command.Arguments["Mapper"] = mapper;
            return command;
        }

        /// <summary>
        /// If browsableCollection contains all the same top level technological objects (instance objects if instance object, 
        /// block technological object otherwise) returns this object, otherwise if different top level technological objects or not supported returns null
        /// </summary>
        /// <param name="browsableCollection">command result of the create command</param>
        /// <returns>
        /// Common top level technological object of all target objects contained
        /// in browsableCollection; null if browsableCollection does not contain a valid count
        /// of technological objects or contains different technological objects
        /// </returns>
        private static ICoreObject TryGetResultObject(IBrowsableCollection browsableCollection)
        {
            // Stays null until the first item that has a top-level technological object.
            ICoreObject resultObject = null;
            // Items whose top-level object resolves to null are skipped, so an empty or all-null
            // collection yields null.
            foreach (object o in browsableCollection)
            {
                // GetInterface lets items expose ICoreObject either directly or through
                // IServiceProvider.
                ICoreObject blockObject = InternalUtilities.GetTopLevelTechnologicalObject(GetInterface<ICoreObject>(o));
                if (blockObject != null)
                {
                    if (resultObject == null)
                    {
                        resultObject = blockObject;
                    }
                    else if (!ReferenceEquals(resultObject, blockObject))  // two result objects
                    {
                        // Objects are compared by reference; two distinct top-level objects mean
                        // no single result, so null is returned at once.
                        return null;
                    }
                }
            }

            return resultObject;
        }

        private static T ExtractRequiredCommandArgument<T>(ICommand command, string argumentName)
        {
            // A missing argument and an argument set to null are treated alike.
            object argumentValue = command.Arguments[argumentName];
            if (argumentValue == null)
            {
                throw new InvalidOperationException($"Required command argument '{argumentName}' not found");
            }
            // The direct cast throws InvalidCastException when the stored value has another type.
            return (T) argumentValue;
        }

        private static object ExtractSourceMasterCopyFromCommandArguments(ICommand command)
        {
            // First throws InvalidOperationException when the Parameters list has no
            // "sourceMasterCopy" entry. If the entry exists with a null value, null is returned
            // and the caller reports it.
            return ExtractRequiredCommandArgument<ICollection<KeyValuePair<string, object>>>(command, "Parameters")
                .First(kvp => kvp.Key == "sourceMasterCopy").Value;
        }

        /// <summary>
        /// Handles creation from a master copy in two ways. If the first command object is a core
        /// object, a nested library paste is run. If it only offers IOpennessMasterCopyTarget, that
        /// target creates the object itself.
        /// </summary>
        private static CommandResult OnExecuteProjectCreateFromMasterCopy(ICommand command)
        {
            object masterCopyObject = ExtractSourceMasterCopyFromCommandArguments(command);
            if (masterCopyObject == null)
            {
                // A null master copy is reported as a user-facing failure, not thrown.
                return new CommandResult(CommandReturnCodes.Failed, null,
                    new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_FROM_MASTERCOPY_ARGUMENTNULL"));
            }

            // Falls back to the object's service provider when the value does not implement
            // IMasterCopy itself.
            IMasterCopy masterCopy = GetInterface<IMasterCopy>(masterCopyObject);
            if (masterCopy == null)
            {
                throw new InvalidOperationException("Command argument parameter 'sourceMasterCopy' does not implement IMasterCopy");
            }
            // A master copy holding anything other than technological data blocks is refused with
            // a user message.
            if (!IsMasterCopyTypeSupported(masterCopy))
            {
                return new CommandResult(CommandReturnCodes.Failed, null,
                    new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_FROM_MASTERCOPY_WRONG_TYPE"));
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new InvalidOperationException("CommandObjects not supplied correctly");
            }
            // The first command object is the destination container for the new object.
            var containerFolder = command.CommandObjects[0];
            ICoreObject folder = GetInterface<ICoreObject>(containerFolder);
            // A core object destination takes the paste route and returns from inside this block.
            if (folder != null)
            {
                // The mapper is required only on this route; a missing mapper throws.
                IMapper mapper = ExtractRequiredCommandArgument<IMapper>(command, "Mapper");

                ICoreObject masterCopyCoreObject = masterCopy.CoreObject;
                if (masterCopyCoreObject == null)
                {
                    throw new InvalidOperationException("Cannot get ICoreObject for masterCopy");
                }
                // Without a copyMode parameter the template information of the master copy is
                // used.
                MasterCopyMode masterCopyMode = MasterCopyMode.UseTemplateInfo;
                // The first copyMode entry wins; the loop stops there.
                foreach (KeyValuePair<string, object> keyValuePair in command.Arguments["Parameters"] as IList<KeyValuePair<string, object>>)
                {
                    if (keyValuePair.Key == "copyMode")
                    {
                        masterCopyMode = (MasterCopyMode) keyValuePair.Value;
                        break;
                    }
                }
                return CreateFromMasterCopy(masterCopyCoreObject, masterCopyMode, folder, mapper);
            }

            // A destination that is neither a core object nor an IOpennessMasterCopyTarget gets
            // this result back as constructed.
            CommandResult commandResult = new CommandResult();
            IOpennessMasterCopyTarget opennessMasterCopyTarget = GetInterface<IOpennessMasterCopyTarget>(containerFolder);
            if (opennessMasterCopyTarget != null)
            {
                try
                {
                    // The relation name is required only on this route.
                    string relationName = ExtractRequiredCommandArgument<string>(command, "RelationName");
                    // calls the technological object implementation to be created
                    ICoreObject createdTechnologicalObject = opennessMasterCopyTarget.CreateFromMasterCopy(masterCopy, relationName);

                    // the general Openness commands require CommandResult.ReturnCode == Succeeded && CommandResult.ReturnValue != null
                    // meaning the assignment of CommandResult.ReturnCode according to the result of the technological object created
                    commandResult.ReturnCode = createdTechnologicalObject != null
                        ? CommandReturnCodes.Succeeded
                        : CommandReturnCodes.Failed;
                    // A null result object leaves ReturnCode Failed with ReturnValue null.
                    commandResult.ReturnValue = createdTechnologicalObject;
                }
                catch (UserException e)
                {
                    // Only UserException is turned into a failed result; other exceptions
                    // propagate to the caller.
                    commandResult.ReturnCode = CommandReturnCodes.Failed;
                    commandResult.ReturnValue = null;
                    commandResult.Exception = e;
                }
            }

            return commandResult;
        }

        private static CommandResult CreateFromMasterCopy(ICoreObject masterCopyObject, MasterCopyMode masterCopyMode, ICoreObject target, IMapper mapper)
        {
            // The command processor comes from the master copy's own working context.
            ICommandProcessor commandProcessor = (ICommandProcessor) masterCopyObject.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
            if (commandProcessor == null)
            {
                throw new InvalidOperationException("Cannot load commandProcessor via DlcManager");
            }
            ICommand command = CreatePasteMasterCopyCommand(commandProcessor, masterCopyObject, masterCopyMode, target, mapper);
            
            // Runs the paste through a nested command processor and inspects the returned
            // command's result.
            ICommand resultCommand = commandProcessor.Execute(command, CommandProcessingStrategy.UseNestedCommandProcessor);

            ICoreObject recentlyPastedObject = null;
            // Starts as Succeeded but is overwritten below from the pasted object, so an error
            // path ends as Failed.
            CommandResult result = new CommandResult(CommandReturnCodes.Succeeded);
            if (resultCommand.CommandResult.ReturnCode.HasFlag(CommandReturnCodes.Error))
            {
                // On an error flag only the exception is copied; recentlyPastedObject stays null,
                // which makes the result Failed.
                result.Exception = resultCommand.CommandResult.Exception;
            }
            else
            {
                object resultCommandReturnValue = resultCommand.CommandResult.ReturnValue;
                if (resultCommandReturnValue == null)
                {
                    throw new InvalidOperationException("Unexpected command return value 'null'");
                }
                // The direct cast throws when the paste result is not an IBrowsableCollection.
                var pastedObjects = (IBrowsableCollection) resultCommandReturnValue;
                // A single pasted item is taken as is, without the top-level lookup that several
                // items go through.
                if (pastedObjects.Count == 1)
                {
                    recentlyPastedObject = GetInterface<ICoreObject>(pastedObjects[0]);
                }
                else if (pastedObjects.Count > 1)
                {
                    // Several pasted items succeed only if they all share one top-level
                    // technological object.
                    recentlyPastedObject = TryGetResultObject(pastedObjects);
                }
                // else: == 0 -> no object for result, recentlyPastedObject = null
            }

            // Success depends only on having a pasted object.
            result.ReturnCode = recentlyPastedObject != null ? CommandReturnCodes.Succeeded : CommandReturnCodes.Failed;
            result.ReturnValue = recentlyPastedObject;
            return result;
        }

        /// <summary>
        /// Creates a technological data block named name in folderData from the system library
        /// element typeName, optionally pinned to version. Checks that the name is usable, finds
        /// the library element and its instance DB subtype, then asks the subtype's service whether
        /// creation is allowed. Finally it copies the element into the project and creates the data
        /// block. Null means a resource or library entry was missing; a UserException means a rule
        /// was broken.
        /// </summary>
        private object CreateTO(ICoreObject folderData, IWorkingContext workingContext, string name, string typeName, Version version)
        {
            //is the folder ok!?
            if (folderData == null)
                return null;

            //Is there an workingcontext?
            if (workingContext == null)
                return null;

            // An empty name, or a name equal to the type name, is reported as reserved.
            if (name.IsNullOrEmpty() || name == typeName)
            {
                throw new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_TO_NAME_RESERVED", name);
            }

            // Up to 125 characters are accepted; a name of 126 characters fails.
            if (name.Length > 125)
            {
                throw new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_TO_NAME_TOO_LONG", name);
            }

            // Names containing a double quote are rejected, with the character included in the
            // message.
            if (name.IndexOf('"') >= 0)
            {
                throw new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_TO_INVALID_CHAR", "\"", name);
            }

            //get the library service
            VELVOTROLibraryService libraryService =
                workingContext.DlcManager.Load("BlockLogic.PLCLibraryService") as VELVOTROLibraryService;

            // A missing library service, or one of another type, leaves null, which Execute turns
            // into the generic creation error.
            if (libraryService == null)
                return null;


            // Extended Type names are necessary, because some Technological Objects have same names
            // !Important: Extended Type names do not include a version information!
            ICoreAttributes coreAttributes = folderData.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;

            // no TO-subtyped CoreObject
            if (coreAttributes == null)
            {
                // Without core attributes the folder has no target to search from, so nothing is
                // created.
                return null;
            }

            // The attributes' target is the lookup context when set; otherwise the folder itself.
            ICoreObject dlCoreObject = coreAttributes.Target ?? folderData;

            // With a version the key is "DVER:" + typeName + ":V" + version, for example typeName
            // "T" and version 1.2 give "DVER:T:V1.2"; without a version the plain type name is
            // used. Extended names are used, and versioning comes only from this prefix.
            VELVOTROLibraryElement dlImplementationCoreObject = libraryService.FindPlcLibraryElement(version != null
                ? "DVER:" + typeName + ":V" + version
                : typeName, dlCoreObject, LibraryElementNamespace.Extended);

            if (dlImplementationCoreObject == null)
                return null;

            // This library element type attribute decides both validity here and the block type
            // checked before the data block is created.
            string typeExpando = dlImplementationCoreObject.CoreObject.GetExpandoAttribute<string>("IecplLibraryElementType");

            // Only technological objects or technological instance DBs are supported.
            if (string.IsNullOrEmpty(typeExpando) || (typeExpando != "TO" &&
                                                      typeExpando != "TA"))
            {
                throw new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_NO_VALID_TO", typeName);
            }

            string instanceTypeName;
            // The linked-objects collection is disposed when the block ends, so only the string
            // read from it is kept.
            using (
                ICoreObjectCollection ocol = dlImplementationCoreObject.CoreObject.GetLinkedObjects(
                    LibraryTypeData.VisibleParts, GetLinkedObjectsFlags.DontProtocol))
            {
                // An element without visible parts yields null.
                if (ocol.Count < 1)
                    return null;

                // The instance DB subtype is read from the first visible part's expando
                // information; a null part or missing attribute set gives null.
                IGenericAttributeSet expandoInformationData =
                    ocol[0]?.GetAttributeSet(typeof(IExpandoInformationData)) as IGenericAttributeSet;
                instanceTypeName = expandoInformationData?.GetAttribute<string>("LibraryDBSubtype", null);

                if (instanceTypeName == null)
                    return null;
            }

            // Full key in the form TechnologicalDataBlockData full name + ".DB." + instance
            // subtype; GetServiceId leaves it unchanged because it does not start with "FB.".
            string property = TechnologicalDataBlockData.FullName + "." + "DB" + "." + instanceTypeName;
            ITechnologicalObjectOpennessSupport opennessSupport = null;
            string service = this.GetServiceId(property);
            // An unknown subtype leaves opennessSupport null, which both checks below treat as not
            // supported.
            if (!string.IsNullOrEmpty(service))
            {
                opennessSupport = GetInterface<ITechnologicalObjectOpennessSupport>(workingContext.DlcManager.Load(service));
            }

            // During import or export the service is asked about import/export support; otherwise
            // about plain creation. Either refusal raises a UserException with the type name.
            if (OpnsStaticHelper.IsOpennessExportOrImportMode(workingContext))
            {
                if (opennessSupport == null ||
                    !opennessSupport.MLImExportIsSupported(folderData, name, typeName, version))
                {
                    throw new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_MLIMEXPORT_NOT_SUPPORTED", typeName);
                }
            }
            else
            {
                if (opennessSupport == null || !opennessSupport.CreateIsSupported(folderData, name, typeName, version))
                {
                    throw new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_NOT_SUPPORTED", typeName);
                }
            }

            //get the block service
            IBlockService blockService =
                workingContext.DlcManager.Load("PlcLanguages.BlockLogic.BlockService") as IBlockService;
            // A missing block service yields null like the other missing resources.
            if (blockService == null)
                return null;

            string expandoType = dlImplementationCoreObject.CoreObject.GetExpandoAttribute<string>("IecplLibraryElementType");
            // The block type for the uniqueness check follows the element type: "TO" checks as
            // TO_DB and anything else (here only "TA") as TA_DB.
            if(!blockService.IsNameUnique(folderData, name, expandoType == "TO" ? ExtendedBlockType.TO_DB : ExtendedBlockType.TA_DB))
                throw CommonExceptionFactory.CommonCreateObjectNotUniqueException(name);

            // Copies the library element into the project under the lookup context.
            ICoreObject newImplementation =
                libraryService.CopyPlcLibraryObjectToProject(dlImplementationCoreObject, dlCoreObject, true);

            // Only copied objects of the IECPL instruction proxy type, or a derived type, need
            // this extra step.
            if (newImplementation != null && newImplementation.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                // A derived type is used as is. The exact proxy type is replaced by the concrete
                // part copied through the target's PLC library, and a null anywhere in that chain
                // yields null.
                var libObjCoreObject = !newImplementation.IsExactTypeOf(IECPLInstructionProxyData.TypeId) ?
                        newImplementation :
                        dlCoreObject.GetTargetInfo()?.PlcLibrary?.CopyToPlc(new LookupByLibObject(newImplementation),
                            LookupContext.SearchPlc)?.ConcretePart?.CoreObject;
                // The result of the second copy replaces newImplementation, so a null here also
                // ends the method with null.
                newImplementation = libraryService.CopyLibraryPartToProject(libObjCoreObject, newImplementation, dlCoreObject, false);
            }

            if (newImplementation != null)
            {
                // The data block is created in the requested folder with the copied implementation
                // as its instance type. The null-conditional yields null when the block service
                // returns no block.
                ICoreObject createdObject = blockService.CreateDatablock(folderData, name, -1, newImplementation,
                        ProgrammingLanguage.UNDEFINED,
                    // NameService attributes:
                        null)?.CoreObject;

                return createdObject;
            }
            return null;
        }

        private UserException CheckLanguageTypeInitializer(IPropertyContainer propertyContainer, IDictionary<string, object> initializer,IList<string> handledInitializerKeys)
        {
            // Passes the language-type key and its feedback message id to the generic equality
            // check.
            return this.CheckInitializerEqualValue("PlcLanguages.BlockLogic.Block.LanguageType", propertyContainer, initializer, handledInitializerKeys,
                "ID_ERROR_OPN_CREATE_INVALID_PROGRAMMING_LANGUAGE");
        }

        /// <summary>
        /// Checks the instance type name initializer against the system library element. A missing
        /// key passes; otherwise the value must start with the element name, so element "T" accepts
        /// "T" and "TX" but rejects "X".
        /// </summary>
        private UserException CheckInstanceTypeNameInitializer(string ofSystemLibElement, IDictionary<string, object> initializer, IList<string> handledInitializerKeys)
        {
            object value;
            const string key = "PlcLanguages.BlockLogic.DataBlock.InstanceTypeName";
            if (initializer.TryGetValue(key, out value))
            {
                string typeName = value.ToString();
                if (!typeName.StartsWith(ofSystemLibElement))
                    return new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_INVALID_INSTANCE_OF_NAME", typeName,
                        ofSystemLibElement);
                // A checked key is recorded so the generic assignment loop in Execute skips it.
                handledInitializerKeys.Add(key);
            }
            return null;
        }

        /// <summary>
        /// Compares the initializer value with the created object's current property value as
        /// strings. The check and the bookkeeping happen only when the initializer has the key and
        /// the container has an adapter for it.
        /// </summary>
        private UserException CheckInitializerEqualValue(string key, IPropertyContainer propertyContainer, IDictionary<string, object> initializer, IList<string> handledInitializerKeys, string feedbackMessageId)
        {
            object value;
            IPropertyAdapter propertyAdapter;
            if (initializer.TryGetValue(key, out value) && propertyContainer.TryGetAdapter(key, out propertyAdapter))
            {
                string initializerValue = value.ToString();
                string pcValue = propertyAdapter.PropertyValue.ToString();
                // Both values are passed into the message so the user sees requested and actual
                // text.
                if (initializerValue != pcValue)
                    return new UserException("PLTOSupportFeedback", feedbackMessageId, initializerValue, pcValue);
                handledInitializerKeys.Add(key);
            }
            return null;
        }

        private UserException CheckOptimizationInitializer(IDictionary<string, object> initializer)
        {
            // The key's mere presence fails, whatever its value, since memory layout cannot be set
            // here.
            if (initializer.ContainsKey("PlcLanguages.BlockLogic.Block.Optimization"))
                return new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_CREATE_MEMORYLAYOUT_NOT_READONLY");
            return null;
        }

        /// <summary>
        /// Assigns one property through the container's adapter and returns a UserException instead
        /// of throwing for unknown names, unconvertible values or setter rejections. Null means
        /// success.
        /// </summary>
        private UserException SetProperty(IPropertyContainer pc, string name, object value)
        {
            IPropertyAdapter pa = null;
            
            if (pc != null)
            {
                pa = pc[name];
            }

            // A null container and an unknown name both end as an unknown-parameter error.
            if (pa == null)
            {
                return new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_UNKNOWN_PARAMETER", name);
            }
            
            // Conversion is attempted only when the runtime type differs. Null values and values
            // of the exact property type are assigned directly.
            if (value != null && pa.PropertyType != value.GetType())
            {
                if (pa.TypeConverter != null)
                {
                    var context = new PETypeDescriptorContext(null, pa);
                    // The adapter's converter is preferred and receives the project's language
                    // from the working context.
                    if (pa.TypeConverter.CanConvertFrom(context, value.GetType()))
                    {
                        value = pa.TypeConverter.ConvertFrom(context, CommentUtilities.CurrentProjectLanguage(this.m_WorkingContext?.GetProjectContext()), value);
                    }
                    else
                    {
                        string invalidValueReason = string.Empty;
                        // Without converter support an IConvertible is converted with invariant
                        // culture; for example "12" to Int32 gives 12, and "abc" gives a
                        // FormatException.
                        if (value is IConvertible value1)
                        {
                            try
                            {
                                value = value1.ToType(pa.PropertyType, CultureInfo.InvariantCulture);
                            }
                            catch (OverflowException ex)
                            {
                                // The exception text becomes the reason reported to the user
                                // instead of propagating.
                                invalidValueReason = ex.Message;
                            }
                            catch (FormatException ex)
                            {
                                invalidValueReason = ex.Message;
                            }
                            catch (InvalidCastException ex)
                            {
                                invalidValueReason = ex.Message;
                            }
                        }
                        else
                        {
                            // Values that are not IConvertible cannot be converted at all.
                            invalidValueReason = "conversion is not supported";
                        }

                        // A non-empty reason means conversion failed, and the property type plus
                        // reason are reported.
                        if (!invalidValueReason.IsNullOrEmpty())
                        {
                            return new UserException(
                                "PLTOSupportFeedback",
                                "ID_ERROR_OPN_UNSUPPORTED_VALUE_FORMAT",
                                pa.PropertyType.ToString(),
                                invalidValueReason);
                        }
                    }
                }
                else
                {
                    // With no converter, the same IConvertible fallback and error reporting apply
                    // as above.
                    string invalidValueReason = string.Empty;
                    if (value is IConvertible value1)
                    {
                        try
                        {
                            value = value1.ToType(pa.PropertyType, CultureInfo.InvariantCulture);
                        }
                        catch (OverflowException ex)
                        {
                            invalidValueReason = ex.Message;
                        }
                        catch (FormatException ex)
                        {
                            invalidValueReason = ex.Message;
                        }
                        catch (InvalidCastException ex)
                        {
                            invalidValueReason = ex.Message;
                        }
                    }
                    else
                    {
                        invalidValueReason = "conversion is not supported";
                    }

                    if (!invalidValueReason.IsNullOrEmpty())
                    {
                        return new UserException(
                            "PLTOSupportFeedback",
                            "ID_ERROR_OPN_UNSUPPORTED_VALUE_FORMAT",
                            pa.PropertyType.ToString(),
                            invalidValueReason);
                    }
                }
            }

            // Only UserException from the setter is returned; other exceptions propagate.
            try
            {
                pa.PropertyValue = value;
            }
            catch (UserException e)
            {
                return e;
            }

            return null;
        }

        /// <summary>
        /// For parameter subfolders only, reads the property back after a successful set; a
        /// non-null value that differs from the requested one is reported as not set.
        /// </summary>
        private UserException CheckFolderRenamedSuccessfully(ICoreObject coreObject, IPropertyAdapter pa, object value)
        {
            if (coreObject != null && coreObject.GetSubtype() == "TechnologicalParamFolder.Subfolder")
            {
                var pcValue = pa.PropertyValue;
                if (pcValue != null && !pcValue.Equals(value))
                {
                    return new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_VALUE_NOT_SET");
                }
            }

            return null;
        }

        public IObjectClassification Classify(ICoreObject coreObject, ICorePersistence persistence)
        {
            // Objects without a service id fall through to the default classification.
            string serviceId = GetServiceId(coreObject);
            if (!string.IsNullOrEmpty(serviceId))
            {
                // Uses the stored context, so Attach must have run.
                IDlc dlc = this.m_WorkingContext.DlcManager.Load(serviceId) as IDlc;
                IObjectClassifier objectClassifier= GetInterface<IObjectClassifier>(dlc);
                IObjectClassification objectClassification;
                if (objectClassifier != null)
                {
                    // A service that is itself a classifier decides the classification.
                    return objectClassifier.Classify(coreObject, persistence);
                }
                else
                {
                    // Otherwise the service may provide a classification object directly.
                    objectClassification = GetInterface<IObjectClassification>(dlc);
                    if(objectClassification!=null)
                        return objectClassification;
                }
            }
            // Used when no service id exists or the service offers neither interface.
            return new TechnologicalObjectDefaultClassification();
        }

        #region ICommandTarget Members

        /// <summary>
        /// For this command the CommandResult is required. For macros the macro itself,
        /// for commands the command text to which the passed command should be converted.
        /// </summary>
        /// <param name="command">Command for which the CommandText should be created.</param>
        /// <returns>The CommandText of the command.</returns>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            // Macro creation is not offered for any command.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Executes a command. The method Execute of a command is not used, instead the
        /// command is passed to this method.
        /// </summary>
        /// <param name="command">Command which should be executed.</param>
        /// <returns>The CommandResult of the processing.</returns>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            // Dispatches on CommandID. Unhandled ids, or cases whose preconditions are not met,
            // fall through to the Undefined result at the end.
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Sets one property named by the Name argument to the Value argument on the first
            // command object.
            if (command.CommandID == "Common.SetProperty")
            {
                var coreObject = GetInterface<ICoreObject>(command.CommandObjects[0]);
                if (coreObject != null)
                {
                    // Changes are refused first when the object's target reports an offline
                    // condition.
                    UserException offline = OpnsStaticHelper.CheckOffline(coreObject.GetTarget());
                    if (offline != null)
                    {
                        return new CommandResult(CommandReturnCodes.Failed, null, offline);
                    }
                }

                // The container comes from a direct cast or from the object's service provider.
                IPropertyContainer propertyContainer = command.CommandObjects[0] as IPropertyContainer;
                if (propertyContainer == null)
                {
                    propertyContainer = command.CommandObjects[0].GetService<IPropertyContainer>();
                }

                string name = command.Arguments["Name"] as string;
                object value = command.Arguments["Value"];

                UserException ue = SetProperty(propertyContainer, name, value);
                // The subfolder rename check runs only when setting succeeded.
                ue = ue ?? CheckFolderRenamedSuccessfully(coreObject, propertyContainer[name], value);
                return new CommandResult(ue != null ? CommandReturnCodes.Failed : CommandReturnCodes.Succeeded, null, ue);
            }

            // Sets several properties in the order given and stops at the first failure.
            // Properties set before it keep their new values; this method does not revert them.
            if (command.CommandID == "Common.SetProperties")
            {
                var coreObject = GetInterface<ICoreObject>(command.CommandObjects[0]);
                if (coreObject != null)
                {
                    UserException offline = OpnsStaticHelper.CheckOffline(coreObject.GetTarget());
                    if (offline != null)
                    {
                        return new CommandResult(CommandReturnCodes.Failed, null, offline);
                    }
                }

                IPropertyContainer propertyContainer = command.CommandObjects[0] as IPropertyContainer;
                if (propertyContainer == null)
                {
                    propertyContainer = command.CommandObjects[0].GetService<IPropertyContainer>();
                }

                IEnumerable<KeyValuePair<string, object>> properties = command.Arguments["Properties"] as IEnumerable<KeyValuePair<string, object>>;
                foreach (KeyValuePair<string, object> prop in properties)
                {
                    UserException ue = SetProperty(propertyContainer, prop.Key, prop.Value);
                    ue = ue ?? CheckFolderRenamedSuccessfully(coreObject, propertyContainer[prop.Key], prop.Value);
                    if (ue != null)
                    {
                        return new CommandResult(CommandReturnCodes.Failed, null, ue);
                    }
                }

                return new CommandResult(CommandReturnCodes.Succeeded);
            }

            if (command.CommandID == "Common.Create")
            {
                // Here the destination must implement ICoreObject directly; service-provider
                // objects are not probed.
                var coreObject = command.CommandObjects[0] as ICoreObject;
                if (coreObject != null)
                {
                    UserException offline = OpnsStaticHelper.CheckOffline(coreObject.GetTarget());
                    if (offline != null)
                    {
                        return new CommandResult(CommandReturnCodes.Failed, null, offline);
                    }
                }

                // Only a Dictionary initializer is handled; any other value falls through to the
                // remaining checks and finally to Undefined.
                var initializer = command.Arguments["Initializer"] as Dictionary<string, object>;
                if (initializer != null)
                {
                    // These three keys are consumed here and pre-listed so the generic assignment
                    // loop below skips them.
                    IList<string> handledInitializerKeys = new List<string>
                    {
                        "Siemens.Automation.ObjectFrame.ICoreAttributes.Name",
                        "PlcLanguages.BlockLogic.Block.OfSystemLibElement",
                        "PlcLanguages.BlockLogic.Block.OfSystemLibVersion"
                    };
                    // The dictionary indexer throws KeyNotFoundException if one of the three keys
                    // is missing; values of another type become null through the as casts.
                    string name = initializer[handledInitializerKeys[0]] as string;
                    string systemLibElement = initializer[handledInitializerKeys[1]] as string;
                    Version version = initializer[handledInitializerKeys[2]] as Version;
                    CommandResult result = new CommandResult(CommandReturnCodes.Succeeded);
                    try
                    {
                        // CreateTO signals missing resources with null, which is turned into a
                        // generic creation error naming element and version.
                        result.ReturnValue = CreateTO(coreObject, command.WorkingContext, name, systemLibElement, version);
                        if (result.ReturnValue == null)
                        {
                            result.Exception = new UserException(
                                "PLTOSupportFeedback",
                                "ID_ERROR_OPN_CREATE_TO",
                                systemLibElement,
                                version != null ? version.ToString() : null);
                            result.ReturnCode = CommandReturnCodes.Failed;
                        }
                    }
                    catch (UserException e)
                    {
                        // Rule violations from CreateTO become the failed result's exception.
                        result.Exception = e;
                        result.ReturnCode = CommandReturnCodes.Failed;
                    }
                    
                    // The follow-up checks run only for a created object. On failure the created
                    // object stays in ReturnValue next to the Failed code.
                    if (result.ReturnValue != null)
                    {
                        IPropertyContainer propertyContainer = result.ReturnValue.GetService<IPropertyContainer>();
                        if (propertyContainer != null)
                        {
                            // Checks run in a fixed order: language type, instance type name,
                            // optimization. Each adds its key to the handled list when it consumes
                            // it.
                            UserException ue = this.CheckLanguageTypeInitializer(
                                propertyContainer,
                                initializer,
                                handledInitializerKeys);

                            if (ue != null)
                            {
                                result.Exception = ue;
                                result.ReturnCode = CommandReturnCodes.Failed;
                                return result;
                            }

                            ue = this.CheckInstanceTypeNameInitializer(systemLibElement, initializer, handledInitializerKeys);

                            if (ue != null)
                            {
                                result.Exception = ue;
                                result.ReturnCode = CommandReturnCodes.Failed;
                                return result;
                            }

                            ue = this.CheckOptimizationInitializer(initializer);

                            if (ue != null)
                            {
                                result.Exception = ue;
                                result.ReturnCode = CommandReturnCodes.Failed;
                                return result;
                            }

                            // Remaining keys are assigned directly, without the type conversion
                            // SetProperty performs. The first unknown key or rejected value stops
                            // the loop.
                            foreach (KeyValuePair<string, object> item in initializer)
                            {
                                if (!handledInitializerKeys.Contains(item.Key))
                                {
                                    IPropertyAdapter pa = propertyContainer[item.Key];
                                    if (pa == null)
                                    {
                                        result.Exception = new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_UNKNOWN_PARAMETER", item.Key);
                                        result.ReturnCode = CommandReturnCodes.Failed;
                                        break;
                                    }

                                    try
                                    {
                                        pa.PropertyValue = item.Value;
                                    }
                                    catch (UserException e)
                                    {
                                        result.Exception = e;
                                        result.ReturnCode = CommandReturnCodes.Failed;
                                        break;
                                    }
                                }
                            }

                            // Logging happens for any created IBlock, including when the
                            // assignment loop above failed.
                            var newCreatedObject = result.ReturnValue as IBlock;
                            if (newCreatedObject != null)
                            {
                                TOLoggingEventSource.Instance.OnCreateTO(
                                        newCreatedObject.CoreObject,
                                        systemLibElement,
                                        version?.ToString(),
                                        "Openness");
                            }
                        }
                    }

                    return result;
                }
            }

            if (command.CommandID == "DataExchange.ContextExportHandler")
            {
                var coreObject = GetInterface<ICoreObject>(command.CommandObjects[0]);
                if (coreObject != null)
                {
                    // The service id comes from the full data block name plus the object's
                    // subtype.
                    string serviceId = this.GetServiceId(TechnologicalDataBlockData.FullName + "." + coreObject.GetSubtype());
                    ITechnologicalObjectOpennessSupport opennessSupport = GetInterface<ITechnologicalObjectOpennessSupport>(command.WorkingContext.DlcManager.Load(serviceId));
                    // The library version string has leading 'V' and spaces trimmed before
                    // parsing, e.g. "V2.0" becomes 2.0. An unparsable version or a missing support
                    // service refuses the export.
                    if (!Version.TryParse(coreObject.GetTOVersionFromLibrary().TrimStart('V', ' '), out var version) 
                        || opennessSupport == null
                        || !opennessSupport.MLImExportIsSupported(coreObject.GetParent(), coreObject.GetName(), coreObject.GetTypename(), version))
                    {
                        CommandResult result = new CommandResult(CommandReturnCodes.Failed, null, new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_MLIMEXPORT_NOT_SUPPORTED"));
                        return result;
                    }

                    // After the checks pass, the command is retargeted to the block logic export
                    // handler and executed there.
                    command.CommandTarget = WorkingContextExtensionFacade.Instance.LoadDlc<ICommandTarget>(command.WorkingContext, "PlcLanguages.BlockLogic.ContextExportHandler");
                    return command.CommandTarget.Execute(command);
                }
            }

            if (command.CommandID == "TechnologicalInstanceDB.Export")
            {
                // Export of this type is always refused.
                var result = new CommandResult(CommandReturnCodes.Failed, null, new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_EXPORT_NOT_SUPPORTED"));
                return result;
            }

            if (command.CommandID == "TechnologicalInstanceDB.ProjectCreateFromMasterCopy")
            {
                return OnExecuteProjectCreateFromMasterCopy(command);
            }

            // Reads the technological parameter's Value property, optionally converted to a
            // requested type.
            if (command.CommandID == "TechnologicalParameterData.GetValue")
            {
                var propertyContainer = command.CommandObjects[0] as IPropertyContainer;
                if (propertyContainer != null)
                {
                    IPropertyAdapter propertyAdapter = propertyContainer["Siemens.Welrator.PlcLanguages.Model.TechnologicalParameterData.Value"];
                    if (propertyAdapter != null)
                    {
                        var parameters = command.Arguments["Parameters"] as IList<KeyValuePair<string, object>>;
                        // Accepted shapes: an empty Parameters list, or exactly one "type" entry;
                        // anything else fails below.
                        if (parameters != null
                            && ((parameters.Count == 1 && parameters[0].Key == "type")
                                || parameters.Count == 0))
                        {
                            var value = propertyAdapter.PropertyValue;
                            var systemType = parameters.Count == 1
                                                ? parameters[0].Value as System.Type
                                                : null;
                            // Without a requested type, or when the value already has that exact
                            // type, the raw value is returned.
                            if (parameters.Count == 0
                                || (value.GetType() == systemType))
                            {
                                return new CommandResult(CommandReturnCodes.Succeeded)
                                {
                                    ReturnValue = value,
                                };
                            }
                            // Otherwise the adapter's converter must support the target type.
                            if (systemType != null
                                && propertyAdapter.TypeConverter != null
                                && propertyAdapter.TypeConverter.CanConvertTo(null, systemType))
                            {
                                var convertedValue = propertyAdapter.TypeConverter.ConvertTo(value, systemType);
                                return new CommandResult(CommandReturnCodes.Succeeded)
                                {
                                    ReturnValue = convertedValue,
                                };
                            }
                        }
                    }

                    // Every rejected shape ends here with an unknown-parameter error; a first
                    // object that is not a property container reaches Undefined instead.
                    return new CommandResult(
                        CommandReturnCodes.Failed,
                        null,
                        new UserException("PLTOSupportFeedback", "ID_ERROR_OPN_UNKNOWN_PARAMETER", "???"));
                }
            }

            // Undefined signals that this target did not handle the command.
            return new CommandResult(CommandReturnCodes.Undefined);
        }

        /// <summary>
        /// A single command reads its description over this method.
        /// </summary>
        /// <param name="command">Command for which the command description is required.</param>
        /// <param name="simpleDescription">Short description of the command.</param>
        /// <param name="detailedDescription">Long and if necessary detailed description of the command.</param>
        /// <param name="tooltipText">Information which should be displayed as tooltip for this command.</param>
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The command id serves as the simple, detailed and tooltip text.
            simpleDescription = command.CommandID;
            detailedDescription = simpleDescription;
            tooltipText = detailedDescription;
        }

        /// <summary>
        /// Gets the undo behaviour of the target for a given command.
        /// </summary>
        /// <param name="command">Command for determining the undo behaviour.</param>
        /// <returns>Undo behaviour of the command.</returns>
        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            // Undo is vetoed for every command.
            return TargetUndoBehavior.VetoUndo;
        }

        /// <summary>
        /// Queries whether a CommandTarget in the CommandTreeArea feels responsible for a particular command.
        /// </summary>
        /// <param name="command">The command for which the responsibility should be queried.</param>
        /// <returns>True if the CommandTarget is responsible, false otherwise.</returns>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // A prefix test: "Common.SetProperty" and ids extending it match, but
            // "Common.SetProperties" does not, because it differs at the letter after "Propert".
            return command.CommandID.StartsWith("Common.SetProperty");
        }

        /// <summary>
        /// Updates the UI of the command upstream. This is useful if for instance the text or the
        /// enabled state of a command depends on internal state of the CommandTarget.
        /// </summary>
        /// <param name="command">The command for which the UI should be updated.</param>
        /// <param name="updateUi">Contains the method which can be used to update the UI.</param>
        /// <returns>true if the UI has been updated, false otherwise.</returns>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (updateUi == null)
            {
                throw new ArgumentNullException(nameof(updateUi));
            }

            // Reports the command's current enabled state without changing it.
            return updateUi.Enabled;
        }

        #endregion

        /// <summary>
        /// Resolves T by direct cast first and then through IServiceProvider.GetService. Null
        /// input, or an object offering neither, yields null.
        /// </summary>
        public static T GetInterface<T>(object foo) where T : class
        {
            var returnValue = foo as T;
            if (returnValue == null)
            {
                IServiceProvider serviceProvider = foo as IServiceProvider;
                if (serviceProvider != null)
                {
                    returnValue = serviceProvider.GetService(typeof(T)) as T;
                }
            }
            return returnValue;
        }
    }
}
