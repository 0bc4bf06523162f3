using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Resources;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.CommonServices.Library.ReleaseInternal;
using Siemens.Automation.CommonServices.Models.Library;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.UI.CompileService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.Lang.Documents.Interfaces;
using Siemens.Welrator.Lang.LibrariesUpdate;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Model.Online.Documents;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Resources;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.PlcLanguages.BlockLogic.DocumentUpdate;
using Siemens.Welrator.PlcLanguages.BlockLogic.Properties;
using Siemens.Welrator.PlcLanguages.BlockLogic.Update;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// This static class provides helper methods for dealing with library types in the context of the PLC programming module.
    /// </summary>
    public static partial class LibraryTypeHelper
    {
        #region Constants - attribute names

        /// <summary>
        /// Name of XML attribute or tag name to check for user library types.
        /// </summary>
        public const string s_IsUserLibraryElementTagName = "IsUserLibraryElement";

        /// <summary>
        /// Name of the CustomerTypePartName attribute.
        /// </summary>
        public const string s_CustomerTypePartNameAttributeName = "CustomerTypePartName";

        /// <summary>
        /// Name of the Dependency tag name.
        /// </summary>
        public const string s_DependencyTagName = "Dependency";

        /// <summary>
        /// Name of the Name attribute.
        /// </summary>
        public const string s_NameAttributeName = "Name";

        /// <summary>
        /// Name of the Namespace attribute.
        /// </summary>
        public const string s_NamespaceAttributeName = "Namespace";

        /// <summary>
        /// Name of the Type author attribute.
        /// </summary>
        public const string s_AuthorAttributeName = "Author";

        /// <summary>
        /// Name of the editing culture of type versions.
        /// </summary>
        public const string s_VersionEditingCulture = "VersionEditingCulture";

        /// <summary>
        /// Name of the editing culture of types.
        /// </summary>
        public const string s_TypeEditingCulture = "TypeEditingCulture";

        /// <summary>
        /// Default version GUID attribute name.
        /// </summary>
        public const string s_DefaultVersionGuid = "DefaultVersionGuid";

        /// <summary>
        /// Name of the TypeGuid attribute.
        /// </summary>
        public const string s_TypeGuidAttributeName = "TypeGuid";

        /// <summary>
        /// Name of the VersionGuid attribute.
        /// </summary>
        public const string s_VersionGuidAttributeName = "VersionGuid";

        /// <summary>
        /// Name of the DisplayVersion attribute.
        /// </summary>
        public const string s_DisplayVersionAttributeName = "DisplayVersion";

        /// <summary>
        /// Name of the Comment attribute.
        /// </summary>
        public const string s_CommentAttributeName = "Comment";

        /// <summary>
        /// Name of the WriteProtection attribute.
        /// </summary>
        public const string s_WriteProtectionAttributeName = "WriteProtection";

        /// <summary>
        /// Name of the VerAuthor attribute.
        /// </summary>
        public const string s_VerAuthorAttributeName = "VerAuthor";

        /// <summary>
        /// Name of the VerComment attribute.
        /// </summary>
        public const string s_VerCommentAttributeName = "VerComment";

        /// <summary>
        /// Name of the VersionComment attribute.
        /// </summary>
        public const string s_VersionCommentAttributeName = "VersionComment";

        /// <summary>
        /// Name of the VerState attribute.
        /// </summary>
        public const string s_VerStateAttributeName = "VerState";

        /// <summary>
        /// Name of the PreVerGuid attribute.
        /// </summary>
        public const string s_PreVerGuidAttributeName = "PreVerGuid";

        /// <summary>
        /// Name of the VerLastChange attribute.
        /// </summary>
        public const string s_VerLastChangeAttributeName = "VerLastChange";

        /// <summary>
        /// Name of the Version attribute.
        /// </summary>
        public const string s_VersionAttributeName = "Version";

        /// <summary>
        /// Name of the ReferenceVGuid attribute.
        /// </summary>
        public const string s_ReferenceVGuidAttributeName = "ReferenceVGuid";

        /// <summary>
        /// Name of the ReferenceName attribute.
        /// </summary>
        public const string s_ReferenceNameAttributeName = "ReferenceName";

        /// <summary>
        /// Name of the AdditionalParts tag name.
        /// </summary>
        public const string s_AdditionalPartsTagName = "AdditionalParts";

        /// <summary>
        /// Name of the Part tag name.
        /// </summary>
        public const string s_PartTagName = "Part";

        /// <summary>
        /// Name of the Data attribute.
        /// </summary>
        public const string s_DataAttributeName = "Data";

        #endregion

        #region Constants - others

        /// <summary>
        /// Name of the property ICoreAttributes.Name avoiding issues due to version renaming.
        /// </summary>
        public const string s_NamePropertyAdapter = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";

        /// <summary>
        /// Name of the BL Assembly.
        /// </summary>
        public const string s_BlockLogicAssemblyName = "Siemens.Simatic.Lang.BlockLogic";

        /// <summary>
        /// Name of the Blocklogic feedback resource.
        /// </summary>
        public const string s_BlockLogicFeedbackResourceName = "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic";

        /// <summary>
        /// The Feedback dialog is completely configured by resource strings which ID is built from this constant
        /// and the context action ID.
        /// </summary>
        public const string s_FeedbackBlocklogicServiceID = "FeedbackBlocklogic";

        /// <summary>
        /// CommonDelete command id.
        /// </summary>
        public const string s_CommonDeleteCommandId = "Common.Delete";

        /// <summary>
        /// Command id used to instantiate objects in the BL TIA library.
        /// </summary>
        private const string s_CommandId = "Common.Library.Instantiate";

        private const string s_BlockNamesKey = "ErrorBlockList";

        /// <summary>
        /// Title resource for the feedback window when a create type action was aborted by a subsequent createVersion action.
        /// </summary>
        /// <remarks>For use with the feedback dialog created in the method LibraryTypeHelper.Save(..).</remarks>
        public const string s_CreateTypeFeedbackDialogTitleResourceId = "BL_LIBRARY_UTC_CREATETYPE_TITLE";

        /// <summary>
        /// Title resource for the feedback window when a release type action was aborted by a subsequent createVersion action.
        /// </summary>
        /// <remarks>For use with the feedback dialog created in the method LibraryTypeHelper.Save(..).</remarks>
        public const string s_ReleaseTypeFeedbackDialogTitleResourceId = "BL_LIBRARY_UTC_RELEASETYPE_TITLE";

        /// <summary>
        /// Title resource for the feedback window when a create type or a release type action was aborted by a subsequent CheckConsistency action.
        /// </summary>
        /// <remarks>For use with the feedback dialog created in the method LibraryTypeHelper.CheckConsistency(..).</remarks>
        public const string s_CheckConsistencyFeedbackDialogTitleResourceId = "BL_LIBRARY_UTC_CHECKCONSISTENCY_TITLE";

        /// <summary>
        /// DLC ID of the controller type substitute helper
        /// </summary>
        public const string s_ControllerTypeSubstituteHelperDLCId = "Siemens.Simatic.HwConfiguration.Basics.Services.ControllerTypeSubstituteHelper";

        /// <summary>
        /// Id of the hardware configuration service.
        /// </summary>
        public const string s_HwcnMetaService = "Siemens.Simatic.HwConfiguration.Basics.Meta.HwcnMetaService";

        public const string s_DisableDeletionOfUnusedTypeInstancesSettingId = "General/LibrarySettings/DisableDeleteUnusedTypesInstancesFromProject";

        /// <summary>
        /// Name of the Parameter Object Name.
        /// </summary>
        public const string s_ObjectNameParameterName = "ObjectName";

        const string s_IsUserLibraryInfoAttribute = "UserLibrayInfo";

        #endregion

        /// <summary>
        /// Loads every plug-in registered for IHandleClientSpecificObjects in the current working
        /// context. A plug-in whose load returns null is skipped. A loaded plug-in that does not
        /// implement the interface makes the cast throw.
        /// </summary>
        public static IList<IHandleClientSpecificObjects> RetrieveClientDlcsAddingDependencies(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            IList<IHandleClientSpecificObjects> result = new List<IHandleClientSpecificObjects>();
            var workingContextProvider =
                (IWorkingContextProvider)
                coreObject.Context.Persistence.ProjectContext.EnvironmentRootObject.GetCoreService(typeof (IWorkingContextProvider));
            IWorkingContext workingContext = workingContextProvider.WorkingContext;

            Type type = typeof(IHandleClientSpecificObjects);
            // The filter matches on the full interface name, so renaming or moving the interface
            // changes which plug-ins are found.
            var filter = new DlcLoadFilter
                             {
                                 InterfaceIds = new List<string> {type.FullName}
                             };


            IEnumerable<IDlcMetaInfo> clientDlcsAddingDependencies = workingContext.DlcManager.FindDlcMetaInfos(filter);

            foreach (var dlcMetaInfo in clientDlcsAddingDependencies)
            {
                IDlc dlc = workingContext.DlcManager.Load(dlcMetaInfo.ServiceId, false);
                if (dlc != null)
                {
                    result.Add((IHandleClientSpecificObjects) dlc);
                }
            }

            return result;
        }

        /// <summary>
        /// Collects at most one additional object per responsible client, keyed by the client's
        /// ClientID. Clients that are not responsible, or that return nothing, leave no entry.
        /// </summary>
        public static IDictionary<Guid, ICoreObject> RetrieveAdditionalObjectsWithGuidFromClients(
            IList<IHandleClientSpecificObjects> clientDlcsAddingDependencies, ICoreObject coreObject,
            AdditionalObjectsRetrivalMode additionalObjectsRetrivalMode)
        {
            if (clientDlcsAddingDependencies == null)
                throw new ArgumentNullException(nameof(clientDlcsAddingDependencies));

            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            IDictionary<Guid, ICoreObject> additionalObjects = new PEDictionary<Guid, ICoreObject>();

            foreach (IHandleClientSpecificObjects client in clientDlcsAddingDependencies)
            {
                if (client.IsResponsible(coreObject))
                {
                    ICoreObject additionalObject = RetrieveAdditionalObjectFromClient(client,
                                                                                      coreObject,
                                                                                      additionalObjectsRetrivalMode);
                    if (additionalObject != null)
                    {
                        // Add is used, not the indexer, so two responsible clients reporting the
                        // same ClientID make the call fail instead of silently overwriting.
                        additionalObjects.Add(client.ClientID, additionalObject);
                    }
                }
            }

            return additionalObjects;
        }

        /// <returns>May return null.</returns>
        public static ICoreObject RetrieveAdditionalObjectFromClient(
            IHandleClientSpecificObjectsBase clientDlcAddingDependencies, ICoreObject coreObject,
            AdditionalObjectsRetrivalMode additionalObjectsRetrivalMode)
        {
            if (clientDlcAddingDependencies == null)
                throw new ArgumentNullException(nameof(clientDlcAddingDependencies));

            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            IList<ICoreObject> additionalObjects = (additionalObjectsRetrivalMode ==
                                                    AdditionalObjectsRetrivalMode.ForRelease)
                                                       ? clientDlcAddingDependencies.GetAdditionalObjectsForRelease(coreObject).ToList()
                                                       : clientDlcAddingDependencies.GetAdditionalObjectsForPlcUpdate(coreObject).ToList();

            // Any other client returning more than one object is treated as a contract breach and
            // throws. An empty list yields null.
            if (additionalObjects.Count > 1 && !(clientDlcAddingDependencies is IHandleSystemDataTypeAdditionalObjects))
            {
                throw new InvalidOperationException("Client returned more than one additional object.");
            }

            return additionalObjects.FirstOrDefault();
        }

        /// <summary>
        /// Unlike RetrieveAdditionalObjectFromClient, this returns every object the client reports
        /// and never throws on a count above one.
        /// </summary>
        public static IList<ICoreObject> RetrieveAllAdditionalObjectsFromClient(
            IHandleClientSpecificObjectsBase clientDlcAddingDependencies, ICoreObject coreObject,
            AdditionalObjectsRetrivalMode additionalObjectsRetrievalMode)
        {
            if (clientDlcAddingDependencies == null)
                throw new ArgumentNullException(nameof(clientDlcAddingDependencies));

            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            IList<ICoreObject> additionalObjects = additionalObjectsRetrievalMode == AdditionalObjectsRetrivalMode.ForRelease
                ? clientDlcAddingDependencies.GetAdditionalObjectsForRelease(coreObject).ToList()
                : clientDlcAddingDependencies.GetAdditionalObjectsForPlcUpdate(coreObject).ToList();

            return additionalObjects;
        }

        /// <summary>
        /// Compiles the given objects for type creation and fills the out list with names of
        /// objects that did not compile. The out list is always assigned, and stays empty when the
        /// compile is cancelled.
        /// </summary>
        public static bool Compile(List<ICoreObject> coreObjects, ICommandProcessor commandProcessor,
            ICompileViewLogic compileViewLogic, IFeedbackContext compileOutputViewFeedbackContext,
            out IList<string> namesOfNotCompileCleanObjects)
        {
            if (coreObjects == null)
                throw new ArgumentNullException(nameof(coreObjects));

            if (commandProcessor == null)
                throw new ArgumentNullException(nameof(commandProcessor));

            if (compileViewLogic == null)
                throw new ArgumentNullException(nameof(compileViewLogic));

            if (compileOutputViewFeedbackContext == null)
                throw new ArgumentNullException(nameof(compileOutputViewFeedbackContext));

            bool result = true;

            namesOfNotCompileCleanObjects = new List<string>();

            ICommand command = FastCompile(coreObjects, commandProcessor, compileViewLogic, compileOutputViewFeedbackContext);

            // A Back return code means the compile did not run to the end, so the result is false
            // and no names are gathered.
            if(command.CommandResult.ReturnCode == CommandReturnCodes.Back)
            {
                result = false;
            }
            else
            {
                // Names from the command's error block list are added to the output, but only
                // names matched from the message list below turn the result to false.
                if (TryGetErrorBlockList(command.Arguments, out var errorBlockList))
                {
                    ((List<string>)namesOfNotCompileCleanObjects).AddRange(errorBlockList);
                }

                // collect object from message cell and check errors
                foreach (IMessageCell messageCell in compileOutputViewFeedbackContext.ActiveMessageList)
                {
                    // Cells without errors are skipped. A cell with errors counts as a failure
                    // only once at least one name has been collected, so errors that match none of
                    // the compiled objects leave the result true.
                    if (messageCell.ErrorCount > 0)
                    {
                        ((List<string>)namesOfNotCompileCleanObjects).AddRange(GetNamesOfNotCompileCleanObjectsFromMessageCell(messageCell, coreObjects));
                        if (namesOfNotCompileCleanObjects.Count > 0)
                        {
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The fixed arguments restrict the compile to software and hide the prompt and feedback.
        /// The summary callback writes into the view logic, so compileViewLogic must stay usable
        /// while the command runs.
        /// </summary>
        internal static ICommand FastCompile(List<ICoreObject> coreObjects, ICommandProcessor commandProcessor,
            ICompileViewLogic compileViewLogic, IFeedbackContext compileOutputViewFeedbackContext, params Tuple<string, object>[] additionalCommandArguments)
        {
            var commandArguments = new NameObjectCollection {
                { "CompileGroups", "SW" },
                { "CompileSummaryTextCallback", (CompileSummaryTextCallback)delegate(MultiLanguageString summaryText) { compileViewLogic.SummaryText = summaryText; } },
                { "DisplayStrategy4Compile", DisplayStrategy.HideCommandPromptAndFeedbackAndCloseNotEmptyAfterCompile },
                { "FeedbackContext4Compile", compileOutputViewFeedbackContext },
                { "Compile4TypeCreation", true }
            };

            // Caller-supplied arguments are added after the fixed ones.
            foreach (var arg in additionalCommandArguments)
            {
                commandArguments.Add(arg.Item1, arg.Item2);
            }

            ICommand command = commandProcessor.CreateCommand("OnlineService.Compile", coreObjects, commandArguments);
            command = commandProcessor.Execute(command);

            return command;
        }

        /// <summary>
        /// A missing key is not an error: the out value is an empty sequence and false is returned.
        /// The stored value must be castable to IEnumerable&lt;string&gt;, otherwise the cast
        /// throws.
        /// </summary>
        private static bool TryGetErrorBlockList(NameObjectCollection commandArguments, out IEnumerable<string> errorBlockList)
        {
            if (commandArguments.AllKeys.Contains(s_BlockNamesKey))
            {
                errorBlockList = (IEnumerable<string>)commandArguments[s_BlockNamesKey];
                return true;
            }
            else
            {
                errorBlockList = Enumerable.Empty<string>();
                return false;
            }
        }

        /// <summary>
        /// Maps a message cell's location text back to a compiled object by rebuilding the object's
        /// display text. Children with errors are searched recursively and their names merged
        /// without duplicates.
        /// </summary>
        private static IList<string> GetNamesOfNotCompileCleanObjectsFromMessageCell(IMessageCell messageCell,
                                                                                     List<ICoreObject> coreObjects)
        {
            List<string> names = new List<string>();

            // Cells without a location text or without errors contribute nothing, and their
            // children are not searched either.
            if (messageCell.LocationNavigator != null && messageCell.LocationNavigator.LocationText != null &&
                messageCell.ErrorCount > 0)
            {
                // get name of conflicting object from message cell
                string name = messageCell.LocationNavigator.LocationText.ToString();
                foreach (ICoreObject coreObject in coreObjects)
                {
                    ICoreAttributes coreAttributes = coreObject.GetCoreAttributes();
                    string objectName = coreAttributes.Name;
                    string subType = coreAttributes.Subtype;

                    if (!String.IsNullOrEmpty(subType))
                    {
                        // Only the part before the first dot is kept, so a subtype such as "FB.x"
                        // becomes "FB".
                        subType = subType.Split('.')[0];
                    }
                    string blocknumber = String.Empty;
                    // Only FB and FC code blocks get a number. For a block named Motor with
                    // subtype FB and number 12, the text is "Motor (FB12)". A UDT gives "Name
                    // (UDT)".
                    if (coreObject.IsTypeOf(CodeBlockData.FullName))
                    {
                        if (subType.StartsWith("FB") || subType.StartsWith("FC"))
                        {
                            blocknumber = coreObject.GetBlockNumber().ToString();
                        }
                    }
                    string objectId = string.Format("{0} ({1}{2})", objectName, subType, blocknumber);

                    // Everything that is not an FB, FC or UDT is matched by its bare name only.
                    if (!subType.StartsWith("FB") && !subType.StartsWith("FC") && !subType.StartsWith("UDT"))
                    {
                        objectId = string.Format("{0}", objectName);
                    }

                    // Matching stops at the first object whose text equals the location, so only
                    // one name per cell is taken from the list.
                    if (name == objectId)
                    {
                        if (names.Contains(objectId))
                            break;
                        else
                            names.Add(objectId);
                            break;
                    } // else: error message not from compiling this object -> ignore
                }

                if (messageCell.ChildrenMessage != null && messageCell.ChildrenMessage.Count > 0)
                {
                    foreach (IMessageCell child in messageCell.ChildrenMessage)
                    {
                        if (child.ErrorCount > 0)
                        {
                            IList<string> additionalNames = GetNamesOfNotCompileCleanObjectsFromMessageCell(child,
                                                                                                             coreObjects);
                            foreach (string additionalName in additionalNames)
                            {
                                if (!names.Contains(additionalName))
                                {
                                    names.Add(additionalName);
                                }
                            }
                        }
                    }
                }
            }
            return names;
        }

        public static IFolderStructureExchange FolderStructureExchange { get; set; }


        /// <summary>
        /// Looks the instance up in the cache first. On a miss it searches the controller and
        /// caches only a non-null result, so a missing instance is searched again on the next call.
        /// </summary>
        public static IInstanceObject GetInstanceOfVersionOnTarget(IVersionObject versionObject,
                                                                   ICoreObject controllerTargetCoreObject,
                                                                   IDictionary<IVersionObject, IInstanceObject>
                                                                       instancesOfVersionsOnTarget)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException(nameof(versionObject));
            }

            if(controllerTargetCoreObject == null)
            {
                throw new ArgumentNullException(nameof(controllerTargetCoreObject));
            }

            if(instancesOfVersionsOnTarget == null)
            {
                throw new ArgumentNullException(nameof(instancesOfVersionsOnTarget));
            }

            bool gotInstance = instancesOfVersionsOnTarget.TryGetValue(versionObject, out IInstanceObject instanceOfVersionOnTarget);

            if (!gotInstance)
            {
                // SingleOrDefault throws if the controller holds more than one instance of the
                // version.
                instanceOfVersionOnTarget =
                    versionObject.GetInstancesInside((IBrowsable)controllerTargetCoreObject).SingleOrDefault();
                if (instanceOfVersionOnTarget != null)
                {
                    instancesOfVersionsOnTarget.Add(versionObject, instanceOfVersionOnTarget);
                }
            }
            return instanceOfVersionOnTarget;
        }

        /// <summary>
        /// Returns the existing instance of the library object's version on the controller, or
        /// creates one through the library instantiate command. The result is null when there is no
        /// version, when creation fails, or in the case below.
        /// </summary>
        public static IInstanceObject GetOrCreateInstanceOfCoreObjectInLibraryOnTarget(ICoreObject coreObjectInLibrary, IBrowsable target, IIecplTargetFacade iecplFacade)
        {
            if (coreObjectInLibrary == null)
                throw new ArgumentNullException(nameof(coreObjectInLibrary));

            if (target == null)
                throw new ArgumentNullException(nameof(target));

            if (iecplFacade == null)
                throw new ArgumentNullException(nameof(iecplFacade));

            IInstanceObject theInstance = null;

            IVersionObject libraryTypeVersion = IecplLibraryTypeHelper.GetVersionObjectForCoreObjectInLibrary(coreObjectInLibrary, false);

            // For a target whose base unit is not a controller target, types that depend, even
            // indirectly, on a document user library element are not instantiated and null is
            // returned.
            if (libraryTypeVersion != null && !IsTargetUnderUnit(target))
            {
                var dependenciesOfType =
                    GetAllDependencies(libraryTypeVersion).Any(a => a is IDocumentUserLibraryElement);
                if (dependenciesOfType)
                {
                    return null;
                }
            }

            if (libraryTypeVersion != null)
            {
                ICoreObject controllerTarget = iecplFacade.GetControllerTarget(target);

                IEnumerable<IInstanceObject> instancesInController = new List<IInstanceObject>();

                //if version object is placed in global library on controller, search for any instances of coresponding user library type
                if (((ILogicObject)libraryTypeVersion).IsInGlobalLibrary())
                {
                    ICorePersistence controllerCorePersistence = controllerTarget.LoadDlc<ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence");
                    var sb = new StringBuilder();
                    sb.Append( "USING Siemens.Automation.ObjectFrame ");
                    sb.Append("USING Siemens.Automation.DomainModel ");
                    // ReSharper disable once StringLiteralTypo
                    sb.Append("USING Siemens.Automation.CommonServices.Library.Model ");
                    // ReSharper disable once StringLiteralTypo
                    sb.Append("SELECT o.OBJECTS FROM DERIVED(");
                    // ReSharper disable once StringLiteralTypo
                    sb.Append(typeof(VersionObjectBase).Name);
                    sb.Append(") o ");
                    sb.Append("WHERE o.IVersionInfo.VersionGuid = Guid({");
                    // The guid is written between braces inside Guid(...) so the query parser
                    // reads it as a guid literal.
                    sb.Append(((ILogicObject)libraryTypeVersion).CoreObject.GetAttributeSet<IVersionInfo>().VersionGuid);
                    sb.Append("})");

                    IQueryExpression query = controllerCorePersistence.CreateQuery(sb.ToString());
                   
                    // The collection is disposed when the block ends, so only the first hit is
                    // converted before that point. Further hits with the same VersionGuid are
                    // ignored.
                    using (var result = controllerCorePersistence.LibraryContext.GetCoreObjectCollection(query))
                    {
                        if (result.Count > 0)
                        {
                            IVersionObject versionInController =
                                IecplLibraryTypeHelper.GetVersionObjectForCoreObjectInLibrary(result[0], false);
                            instancesInController = versionInController.GetInstancesInside((IBrowsable)controllerTarget);
                        }
                    }
                }
                else
                {
                    instancesInController = libraryTypeVersion.GetInstancesInside((IBrowsable)controllerTarget);
                }

                // More than one existing instance makes SingleOrDefault throw rather than pick
                // one.
                theInstance = instancesInController.SingleOrDefault();
                
                if (theInstance == null)
                {
                    ICommandProcessor controllerCommandProcessor = controllerTarget.GetCommonService<ICommandProcessor>();

                    ICommand libraryInstantiateCommand = CreateLibraryInstantiateCommand(controllerCommandProcessor, target, (IBrowsable)((ILogicObject)libraryTypeVersion).CoreObject);

                    libraryInstantiateCommand = controllerCommandProcessor.Execute(libraryInstantiateCommand);

                    // Any return code other than Ok leaves the instance null. A return value that
                    // is not an IInstanceObject also gives null.
                    if (libraryInstantiateCommand.CommandResult.ReturnCode == CommandReturnCodes.Ok)
                    {
                        theInstance = libraryInstantiateCommand.CommandResult.ReturnValue as IInstanceObject;
                    }
                }
            }

            return theInstance;
        }

        /// <summary>
        /// Returns true when the base unit data of the target is not a controller target. A target
        /// that is not an ICoreObject is passed on as null.
        /// </summary>
        public static bool IsTargetUnderUnit(object targetCoreObject)
        {
            ICoreObject unitData = ((ICoreExtensionInfoFacade)CoreExtensionFacade.Instance).GetBaseUnitData(targetCoreObject as ICoreObject);

            if(!unitData.IsControllerTarget())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Breadth-first closure over version dependencies. The list grows while it is being
        /// walked, and the Contains check keeps cycles from looping forever. The start version is
        /// always the first element. For A depending on B and C, and B depending on C, the result
        /// is A, B, C.
        /// </summary>
        public static IEnumerable<IVersionObject> GetAllDependencies(IVersionObject startVersion)
        {

            List<IVersionObject> recursiveDependencies = new List<IVersionObject>{startVersion};
            for (int index = 0; index < recursiveDependencies.Count; index++)
            {
                var version = recursiveDependencies[index];
                var directDependencies = version.GetDependencies().ToArray();
                // The Contains lookup is linear, so the cost rises with the square of the
                // dependency count.
                IVersionObject[] notAddedDependencies = directDependencies.Where(a => !recursiveDependencies.Contains(a)).ToArray();

                recursiveDependencies.AddRange(notAddedDependencies);
            }

            return recursiveDependencies;
        }

        public static ValueTuple<string, string> GetNameFromTypeObject(ITypeObject typeObject)
        {
            // The name is read through the adapter by the full ICoreAttributes.Name property path.
            var name = ((string)((ILogicObject)typeObject).GetAdapter(s_NamePropertyAdapter).PropertyValue);
            string namesp = typeObject.Namespace;

            return ValueTuple.Create(name, namesp);
        }

        // Returns the namespace of entity related to ICoreObject,
        // null if no entity found
        public static INamespaceEntity GetNamespaceEntity(ICoreObject coreObject)
        {
            IIECPLObject iecplObject = coreObject.GetIECPLObject();
            return iecplObject.GetService<INamespaceEntity>();
        }

        /// <summary>
        /// Defaults to the plain object name with an empty namespace. When a namespace entity
        /// exists, both values are taken from it instead.
        /// </summary>
        public static (string EntityName, string NamespaceName) GetNameFromInstanceObject(ICoreObject instanceCoreObject)
        {
            string name = instanceCoreObject.GetName();
            string namesp = string.Empty;
            INamespaceEntity nameEntity = instanceCoreObject.GetIECPLObject().GetService<INamespaceEntity>();

            if (nameEntity != null)
            {
                name = nameEntity.EntityName;
                namesp = nameEntity.Namespace;
            }

            return ValueTuple.Create(name, namesp);
        }

        public static (string EntityName, string NamespaceName) GetNameFromInstanceObject(ILogicObject instanceObject)
        {
            return GetNameFromInstanceObject(instanceObject.CoreObject);
        }

        /// <summary>
        /// A project object counts as a user library type when it has an IsInstanceOf link.
        /// </summary>
        public static bool IsUserLibraryType(this ICoreObject coreObject)
        {
            bool isLibraryType = false;

            if (coreObject != null)
            {
                ICoreObject associatedObject = coreObject.GetLinkedObject(CoreObject.IsInstanceOf);
                if (associatedObject != null)
                {
                    isLibraryType = true;
                }
            }

            return isLibraryType;
        }

        /// <summary>
        /// An object inside a library counts as a type when it has a VisiblePartInverse link.
        /// </summary>
        public static bool IsUserLibraryTypeInLibrary(ICoreObject coreObject)
        {
            bool isLibraryType = false;

            if (coreObject != null)
            {
                ICoreObject instantiated = coreObject.GetLinkedObject(CoreObject.VisiblePartInverse);
                if (instantiated != null)
                {
                    isLibraryType = true;
                }
            }

            return isLibraryType;
        }

        /// <summary>
        /// Checks whether the given core object type ist enabled for instantiation in libraries.
        /// </summary>
        /// <param name="coreObject">The core object of the creational element</param>
        /// <returns>Flag wether the type is enabled for instantiation resp creation of a library.</returns>
        public static bool EnabledCoreObjectType(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            // Online blocks, online user types and online document handles are refused here before
            // the type check. The overload with the out parameter does not perform this check.
            if (coreObject.IsTypeOf(typeof(OnlineCodeBlockData)) || coreObject.IsTypeOf(typeof(OnlineUserTypeData)) ||
                coreObject.IsTypeOf(typeof(OnlineDocumentHandleData)))
            {
                return false;
            }

            IObjectTypeInfo dummy;
            return EnabledCoreObjectType(coreObject, out dummy);
        }

        /// <summary>
        /// Checks whether the given core object type ist enabled for instantiation in libraries.
        /// </summary>
        /// <param name="coreObject">The core object of the creational element</param>
        /// <param name="creationalObjectTypeInfo">The corresponding meta information of the determined creational element from parameter coreObject.</param>
        /// <returns>Flag wether the type is enabled for instantiation resp creation of a library.</returns>
        public static bool EnabledCoreObjectType(ICoreObject coreObject, out IObjectTypeInfo creationalObjectTypeInfo)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            bool result = false;

            ICoreAttributes coreAttributes = coreObject.GetCoreAttributes();
            string subtype = coreAttributes.Subtype;
            // Document handles are enabled regardless of subtype. Code blocks need an FB or FC
            // subtype prefix, and user types need a UDT prefix. Each enabled kind maps to its
            // by-copy version object type.
            if (coreObject.IsTypeOf(DocumentHandleData.FullName))
            {
                result = true;
                creationalObjectTypeInfo =
                    coreObject.Context.Meta.GetObjectType(DocumentDataByCopyVersionObject.TypeId);
            }
            else if (coreObject.IsTypeOf(CodeBlockData.FullName) &&
                     (subtype.StartsWith("FB") || subtype.StartsWith("FC")))
            {
                result = true;
                creationalObjectTypeInfo =
                    coreObject.Context.Meta.GetObjectType(CodeBlockDataByCopyVersionObject.TypeId);
            }
            else if (coreObject.IsTypeOf(UserTypeData.FullName) && subtype.StartsWith("UDT"))
            {
                result = true;
                creationalObjectTypeInfo =
                    coreObject.Context.Meta.GetObjectType(UserTypeDataByCopyVersionObject.TypeId);
            }
            else
                creationalObjectTypeInfo = null;

            return result;
        }

        /// <summary>
        /// Checks whether the given core object is an enabled version.
        /// </summary>
        /// <param name="coreObject">The core object of the type version.</param>
        /// <returns>Flag whether the type version is enabled for instantiation resp the type containing the 
        /// versions can be instantiated.</returns>
        public static bool EnabledVersionCoreObjectType(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            // Accepts only the three by-copy version object types that EnabledCoreObjectType maps
            // to.
            return coreObject.IsTypeOf(CodeBlockDataByCopyVersionObject.FullName) ||
                   coreObject.IsTypeOf(UserTypeDataByCopyVersionObject.FullName) ||
                   coreObject.IsTypeOf(DocumentDataByCopyVersionObject.FullName);
        }

        /// <summary>
        /// Check whether the given core object type was originally a System type.
        /// </summary>
        /// <param name="coreObject">The core object of the creational element</param>
        /// <returns>Flag wether the type was derived from a System type.</returns>
        public static bool IsDerivedFromSystem(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            // Any object with an IsDerivedFrom link is reported as derived.
            return coreObject.GetLinkedObject(CoreObject.IsDerivedFrom.Id) != null;
        }

        /// <summary>
        /// Check whether the given core object type was originally a System type, and give the system object it derives from.
        /// </summary>
        public static bool IsDerivedFromSystem(ICoreObject coreObject, out ICoreObject systemObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            systemObject = coreObject.GetLinkedObject(CoreObject.IsDerivedFrom.Id);
            return systemObject != null;
        }

        /// <summary>
        /// Name of the expando attribute that keeps a user library element's type information (written on export).
        /// </summary>
        private const string s_InfoAboutIsUserLibraryElementAttributeName = "InfoAboutIsUserLibraryElement";

        /// <summary>
        /// The CoreXmlBlob of the InfoAboutIsUserLibraryElement expando attribute; null for no, an invalid or an unmarked object.
        /// </summary>
        public static CoreXmlBlob GetIsUserLibraryElementExpandoAttribute(ICoreObject coreObject)
        {
            if (coreObject == null || !coreObject.IsValid)
                return null;
            return coreObject.GetExpandoAttribute<CoreXmlBlob>(s_InfoAboutIsUserLibraryElementAttributeName, null);
        }

        /// <summary>
        /// Sets the CoreXmlBlob of the InfoAboutIsUserLibraryElement expando attribute; false for no or an invalid object.
        /// </summary>
        public static bool SetIsUserLibraryElementExpandoAttribute(ICoreObject coreObject, CoreXmlBlob coreXmlBlob)
        {
            if (coreObject == null || !coreObject.IsValid)
                return false;
            coreObject.SetExpandoAttribute(s_InfoAboutIsUserLibraryElementAttributeName, coreXmlBlob);
            return true;
        }

        /// <summary>
        /// Removes the InfoAboutIsUserLibraryElement expando attribute; false for no or an invalid object.
        /// </summary>
        public static bool RemoveIsUserLibraryElementExpandoAttribute(ICoreObject coreObject)
        {
            return SetIsUserLibraryElementExpandoAttribute(coreObject, null);
        }

        /// <summary>
        /// The version (major.minor.build) of the library type version the object is an instance of; empty when it is linked to none.
        /// </summary>
        public static string GetDisplayVersionOfLinkedLibraryType(ICoreObject coreObject)
        {
            IVersionObject version = GetLinkedVersion(coreObject);
            return version == null ? string.Empty : version.GetVersionNumber().ToString();
        }

        /// <summary>
        /// The display version kept in the object's user library element expando attribute; empty when it has none.
        /// </summary>
        public static string GetDisplayVersionOfLinkedLibraryTypeFromExpando(ICoreObject coreObject)
        {
            return ProcessIsUserLibraryElementExpandoAttribute(coreObject, out LibraryTypeInformationContainer information) ? information.DisplayVersion : string.Empty;
        }

        /// <summary>
        /// The state of the library type version the object is an instance of; NotLinked when it is linked to none.
        /// </summary>
        public static CoreLibObjectState GetStateOfLinkedLibraryType(ICoreObject coreObject)
        {
            IVersionObject version = GetLinkedVersion(coreObject);
            return version == null ? CoreLibObjectState.NotLinked : version.CoreObject.GetAttributeSet<ICoreLibObjectAttributes>().State;
        }

        /// <summary>
        /// The version state kept in the object's user library element expando attribute; NotLinked when it has none.
        /// </summary>
        public static CoreLibObjectState GetStateOfLinkedLibraryTypeFromExpando(ICoreObject coreObject)
        {
            return ProcessIsUserLibraryElementExpandoAttribute(coreObject, out LibraryTypeInformationContainer information) ? information.VersionState : CoreLibObjectState.NotLinked;
        }

        /// <summary>
        /// The name of an instance with its type and version, e.g. "Motor [Drive V 1.0.2]"; the instance's name alone when it is linked to no version.
        /// </summary>
        public static string GetDisplayNameFromInstance(ILogicObject instanceObject)
        {
            string instanceName = instanceObject.CoreObject.GetName();
            IVersionObject version = GetLinkedVersion(instanceObject.CoreObject);
            if (version == null)
                return instanceName;
            return ConstructInstanceDisplayNameFromLibraryTypeInformation(instanceName, version.GetTypeObject().CoreObject.GetName(),
                version.GetVersionNumber().ToString(), version.CoreObject.GetAttributeSet<ICoreLibObjectAttributes>().State);
        }

        /// <summary>
        /// The name of a version's type with the version, e.g. "Drive V 1.0.2".
        /// </summary>
        public static string GetDisplayNameFromVersion(IVersionObject versionObject)
        {
            return versionObject.GetTypeObject().CoreObject.GetName() + " V " + versionObject.GetVersionNumber();
        }

        /// <summary>
        /// The setting that keeps the instances of types no longer used in the project; false where no settings service answers.
        /// </summary>
        public static bool GetDisableDeletionOfUnusedTypeInstancesSettingValue(ICoreObject coreObject)
        {
            var settingsService = coreObject.GetWorkingContext()?.GetCommonService<Siemens.Automation.CommonServices.SettingsService.ISettingsService>();
            return settingsService != null && settingsService.GetValue<bool>(s_DisableDeletionOfUnusedTypeInstancesSettingId);
        }

        /// <summary>
        /// Unused type instances are deleted unless the setting disables it.
        /// </summary>
        public static bool DetermineIfUnusedTypeInstancesShouldBeDeleted(ICoreObject coreObject)
        {
            return !GetDisableDeletionOfUnusedTypeInstancesSettingValue(coreObject);
        }

        /// <summary>
        /// Whether the products the controller target needs are installed (the release management's check).
        /// </summary>
        public static bool IsControllerTargetSupported(ICoreObject controllerTarget)
        {
            return ReleaseManagementUtils.IsControllerTargetSupported(controllerTarget);
        }

        /// <summary>
        /// Whether the object is a code block written in ProDiag.
        /// </summary>
        public static bool IsProdiagCodeBlock(ICoreObject coreObject)
        {
            return IecplUtilities.GetIECPLObject(coreObject) is ICodeBlock codeBlock && codeBlock.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.ProDiag;
        }

        /// <summary>
        /// The version of the same guid in the library browser of the controller target's working context.
        /// </summary>
        public static bool TryGetCorrespondingVersionInTargetPersistence(IVersionObject versionObject, ICoreObject controllerTarget, out IVersionObject versionInTarget)
        {
            return Siemens.Welrator.Lang.Library.SystemLibrary.DOL.PlcLibUtils.TryGetCorrespondingVersionInTargetPersistence(versionObject, controllerTarget, out versionInTarget);
        }

        /// <summary>
        /// The dependency information of a version, read from its instance and its dependencies' instances on the
        /// controller target: one entry per ident that links the two.
        /// </summary>
        public static IDictionary<string, IDependencyInformationContainer> CollectDependencyInformationOnVersionObject(ICoreObject controllerTarget, IByCopyVersionObject versionObject)
        {
            if (controllerTarget == null)
                throw new ArgumentNullException(nameof(controllerTarget));
            if (versionObject == null)
                throw new ArgumentNullException(nameof(versionObject));

            IDictionary<string, IDependencyInformationContainer> dependencyInformation = new PEDictionary<string, IDependencyInformationContainer>();
            var instancesOnTarget = new Dictionary<IVersionObject, IInstanceObject>();
            IInstanceObject caller = GetInstanceOfVersionOnTarget(versionObject, controllerTarget, instancesOnTarget);
            if (caller == null)
                return dependencyInformation;
            foreach (IVersionObject dependency in versionObject.GetDependencies())
            {
                IInstanceObject callee = GetInstanceOfVersionOnTarget(dependency, controllerTarget, instancesOnTarget);
                if (callee != null)
                {
                    AddDependencyInformation(dependencyInformation, caller.CoreObject, callee.CoreObject, dependency.Guid.ToString(), GetCrypticNameOfMainVisiblePart(dependency));
                }
            }
            return dependencyInformation;
        }

        /// <summary>
        /// The dependency information of an instance: one entry per ident that links it to an instance it depends on,
        /// with the version of that instance.
        /// </summary>
        public static IDictionary<string, IDependencyInformationContainer> RetrieveDependencyInformationFromInstance(IInstanceObject instanceObject, IVersionObject versionObject)
        {
            if (instanceObject == null)
                throw new ArgumentNullException(nameof(instanceObject));

            IDictionary<string, IDependencyInformationContainer> dependencyInformation = new PEDictionary<string, IDependencyInformationContainer>();
            foreach (IInstanceObject dependencyInstance in instanceObject.GetDependencies())
            {
                if (dependencyInstance.TryGetVersion(out IVersionObject dependencyVersion))
                {
                    AddDependencyInformation(dependencyInformation, instanceObject.CoreObject, dependencyInstance.CoreObject, dependencyVersion.Guid.ToString(), GetCrypticNameOfMainVisiblePart(dependencyVersion));
                }
            }
            return dependencyInformation;
        }

        private static string GetCrypticNameOfMainVisiblePart(IVersionObject versionObject)
        {
            LibraryDependencyHelper.TryGetCrypticName(versionObject.GetMainVisiblePartOfVersionObject().GetName(), out string crypticName);
            return crypticName;
        }

        private static IVersionObject GetLinkedVersion(ICoreObject coreObject)
        {
            IInstanceObject instance = coreObject?.GetLogicObject<IInstanceObject>();
            return instance != null && instance.TryGetVersion(out IVersionObject version) ? version : null;
        }
    }
}
