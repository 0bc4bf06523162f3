/*
 * Handles the compare command for exactly two objects: the source at index 0 and the reference at
 * index 1. UpdateCommandUI enables the command only for two core objects whose types are
 * compatible and, for code blocks, whose block types match. Execute gets a view working context
 * for each object and runs a "View" access check. It stores the check result in the command
 * arguments and asks the editor starter to open a compare editor. If that fails because the object
 * comes from denied online persistence, it opens the source alone as an ordinary edit instead.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// It shares an IEditorStarter and an IViewWorkingContextProvider with the code that creates
    /// it, and does not own either of them.
    /// </summary>
    internal class CompareCommandTarget : CommandTargetBase
    {
        /// <summary>
        /// This is the command id given to the fallback trigger, so the single editor opens as if
        /// for a normal edit.
        /// </summary>
        private const string EditCommandId = "Application.EditObject";
        private readonly IEditorStarter m_EditorStarter;
        private readonly IViewWorkingContextProvider m_ViewWorkingContextProvider;

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editorStarter">Instance of editor starter</param>
        /// <param name="viewWorkingContextProvider">ViewWorkingContextProvider</param>
        internal CompareCommandTarget(IEditorStarter editorStarter, IViewWorkingContextProvider viewWorkingContextProvider)
        {
            m_EditorStarter = editorStarter;
            m_ViewWorkingContextProvider = viewWorkingContextProvider;
        }

        #endregion Construction

        #region Implementation of ICommandTarget

        /// <summary>
        /// Checks whether the GUI for the specified command must be enabled or not
        /// </summary>
        /// <param name="command">Command for which to update the gui</param>
        /// <param name="updateUi">Object to update command gui</param>
        /// <returns>true, if the responsibility for the command is at this command target, otherwise false.</returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            // Enabled is cleared first, so every early return below leaves the command disabled.
            updateUi.Enabled = false;
            // Requires exactly two non-null command objects. One object, three objects, or a null
            // entry all fall out here.
            if (command == null || command.CommandObjects == null || command.CommandObjects.Count != 2 ||
                command.CommandObjects[0] == null || command.CommandObjects[1] == null)
            {
                return false;
            }

            // An object that is not itself an ICoreObject is rejected. No unwrapping is tried.
            var sourceCoreObject = command.CommandObjects[0] as ICoreObject;
            var referenceCoreObject = command.CommandObjects[1] as ICoreObject;
            if (sourceCoreObject == null || referenceCoreObject == null)
            {
                return false;
            }

            IObjectTypeInfo sourceCoreObjectType = sourceCoreObject.GetObjectType();
            IObjectTypeInfo referenceCoreObjectType = referenceCoreObject.GetObjectType();

            // Three cases pass the type check. First, both objects have the same full type name.
            // Second, the reference type derives from the source type. Third, the reference is
            // online technological data block data and the source is technological data block
            // data. Example: an offline technological data block compared with its online
            // counterpart passes only through the third case.
            if (sourceCoreObjectType.FullName != referenceCoreObjectType.FullName
                && !referenceCoreObjectType.IsTypeOf(sourceCoreObjectType.FullName)
                && !(referenceCoreObjectType.IsTypeOf(typeof(OnlineTechnologicalDataBlockData))
                     && sourceCoreObjectType.IsTypeOf(typeof(TechnologicalDataBlockData))))
            {
                return false;
            }

            // For two code blocks, type equality alone is not enough. Their
            // IGeneralBlockSourceData block types must also match, and a missing attribute set on
            // either side rejects the pair.
            if (sourceCoreObject.IsTypeOf(typeof(CodeBlockData)) && referenceCoreObject.IsTypeOf(typeof(CodeBlockData)))
            {
                var sourceGenericCodebase = sourceCoreObject.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
                var referenceGenericCodebase = referenceCoreObject.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
                if (sourceGenericCodebase == null || referenceGenericCodebase == null ||
                    sourceGenericCodebase.BlockType != referenceGenericCodebase.BlockType)
                {
                    return false;
                }
            }

            // Only reached when all checks pass. Returning true claims responsibility for the
            // command.
            updateUi.Enabled = true;
            return true;
        }

        /// <summary>
        /// Execute a command
        /// </summary>
        /// <param name="command">Command to execute</param>
        /// <returns>An instance of <see cref="CommandResult"/></returns>
        public override CommandResult Execute(ICommand command)
        {
            // The casts are direct, so this expects the two ICoreObject entries that
            // UpdateCommandUI accepts. Any other entry throws InvalidCastException.
            var sourceCoreObject = (ICoreObject)command.CommandObjects[0];
            var referenceCoreObject = (ICoreObject)command.CommandObjects[1];

            IWorkingContext sourceWorkingContext = m_ViewWorkingContextProvider.GetViewWorkingContext(sourceCoreObject);
            IWorkingContext refWorkingContext = m_ViewWorkingContextProvider.GetViewWorkingContext(referenceCoreObject);

            // The trigger keeps the original command id and both objects, so the compare editor
            // can tell how it was opened.
            var compareCommandTrigger = new CommandEditorTrigger(command.CommandID, command.CommandObjects);

            // If the source belongs to a reference project, the access check below uses the
            // reference object and its context. Otherwise it uses the source object and its
            // context.
            var resultIsFromReferenceProject = ProjectStateHelper.IsFromReferenceProject(sourceCoreObject);

            var refCoreObject = resultIsFromReferenceProject ? referenceCoreObject : sourceCoreObject;
            var refWorkContext = resultIsFromReferenceProject ? refWorkingContext : sourceWorkingContext;
            var acpRootObject = AcpRootObjectHelper.GetFromDomainObject(refCoreObject);
            var operation = new AcpOperation("View", null);
            var operationInfo = new AcpOperationInfo(acpRootObject, operation);

            // IAcpCheck is resolved from the chosen object's working context, not from a context
            // shared by both objects.
            var acpCheck = refWorkContext.DlcResolver.Get<IAcpCheck>();
            var acpCheckResult = acpCheck.CheckOperation(operationInfo);
            // The check result goes into the command's own argument collection. The same
            // collection is passed into the compare context, and on into the fallback edit
            // context.
            command.Arguments.Add("CompareAccessRights", acpCheckResult);
            var compareEditorContext = new OpenCompareEditorContext(sourceCoreObject, sourceWorkingContext,
                referenceCoreObject, refWorkingContext, command.Arguments, compareCommandTrigger);
            var result = m_EditorStarter.OpenCompareEditor(compareEditorContext);
            // The hint is checked before the boolean result. Denied online persistence is the one
            // failure that gets a fallback, and every other failure returns NotHandled.
            if (result.Hint == OpenEditorResultHint.FailureObjectIsFromDeniedOnlinePersistence)
            {
                OpenEditorResult openEditorResult = OpenCompareSourceAsSingleEditor(compareEditorContext);
                // OpenEditorResult is used directly as a condition here, as it is in the check
                // below.
                return openEditorResult ? Handled : NotHandled;
            }
            if (!result)
            {
                return NotHandled;
            }
            return Handled;
        }

        /// <summary>
        /// Builds a plain edit request for the source object only. It reuses the source working
        /// context and the arguments from the compare context, including CompareAccessRights.
        /// </summary>
        private OpenEditorResult OpenCompareSourceAsSingleEditor(OpenCompareEditorContext compareContext)
        {
            var command = new CommandEditorTrigger(EditCommandId, new[] { compareContext.SourceCoreObject });
            var editContext = new OpenEditorContext(compareContext.SourceCoreObject,
                compareContext.SourceWorkingContext, compareContext.Arguments, command);
            return m_EditorStarter.OpenEditor(editContext);
        }

        #endregion Implementation of ICommandTarget
    }
}
