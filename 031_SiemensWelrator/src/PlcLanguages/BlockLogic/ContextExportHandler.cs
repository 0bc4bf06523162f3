using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Command target that gates export of code blocks, data blocks and user types behind the
    /// licence, offline, permission and consistency checks, then hands the command to the generic
    /// export handler.
    /// </summary>
    internal sealed class ContextExportHandler : DlcBase, ICommandTarget
    {
        private readonly IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;

        /// <summary>
        /// internal use only
        /// </summary>
        /// <param name="opnsUndoDescriptionProvider">provider for undo descriptions</param>
        public ContextExportHandler(IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider)
        {
            if (opnsUndoDescriptionProvider == null)
            {
                throw new ArgumentNullException("opnsUndoDescriptionProvider");
            }
            m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;
        }

        /// <summary>
        /// internal use only
        /// </summary>
        public ContextExportHandler()
        {            
            m_OpnsUndoDescriptionProvider = new OpnsUndoDescriptionProvider();
        }

        #region ICommandTarget Members

        /// <summary>
        /// Method is not supported and does nothing but returns an empty string.
        /// </summary>
        /// <param name="command">not used</param>
        /// <returns>empty string</returns>
        public string CreateMacro(ICommand command)
        {
            return String.Empty;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="command">command with command objects</param>
        /// <returns>CommandReturnCode</returns>
        public CommandResult Execute(ICommand command)
        {
            CommandResult result = new CommandResult(CommandReturnCodes.OK);
            ICoreObject coreObject = null;

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // A command carrying zero or several objects is rejected before any lookup, so the
            // loop below resolves exactly one object.
            if (command.CommandObjects.Count != 1)
            {
                throw new InvalidOperationException("exactly one object expected!");
            }

            foreach (object commandObject in command.CommandObjects)
            {
                coreObject = GetCoreObject(commandObject);
            }

            if (coreObject == null)
            {
                throw new InvalidOperationException("no coreobject available!");
            }

            IObjectTypeInfo objectType = coreObject.GetObjectType();
            bool codeBlockObject = objectType.IsTypeOf(CodeBlockData.FullName);
            bool dataBlockObject = objectType.IsTypeOf(DataBlockData.FullName);
            bool technologicalDataBlockObject = objectType.IsTypeOf(TechnologicalDataBlockData.FullName);
            bool userTypeObject = objectType.IsTypeOf(UserTypeData.FullName);

            // Technological data blocks pass this test only when they are also typed as data
            // blocks; the flag is used below just to skip the licence check.
            if (!codeBlockObject && !dataBlockObject && !userTypeObject)
            {
                throw new InvalidOperationException("coreobject not of type CodeBlockData, UserTypeData or DataBlockData!");
            }

            // User types and technological data blocks skip the licence check. A licence failure
            // comes back as a Failed result rather than an exception.
            if (!userTypeObject && !technologicalDataBlockObject)
            {
                try
                {
                    OpnsStaticHelper.CheckStep7License(coreObject);
                }
                catch (RecoverableException ex)
                {
                    result.ReturnCode = CommandReturnCodes.Failed;
                    result.Exception = ex;
                    return result;
                }
            }

            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(coreObject);

            // The writer registration is held until the delegated export has finished, so every
            // check and the export itself run under it.
            using (iecplObject.IdentManager.Register(IdentManagerRegisterMode.WriterWithCheck))
            {

                // Outside Openness mode the offline, permission and consistency checks are all
                // skipped and the export is delegated directly.
                if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
                {
                    UserException ue = OpnsStaticHelper.CheckOffline(coreObject);
                    if (ue != null)
                    {
                        result.Exception = ue;
                        result.ReturnCode = CommandReturnCodes.Failed;
                        return result;
                    }
                }

                if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
                {
                    // check OPNS limitations:
                    if (!IsOpnsExportAllowed(coreObject))
                    {
                        result.Exception = new UserException("FeedbackOpenness", "Openness_Fbk_ExportingNotAllowed", coreObject.GetName());
                        result.ReturnCode = CommandReturnCodes.Failed;
                        return result;
                    }

                    IWorkingContext wc = coreObject.GetWorkingContext();
                    // Only an inconsistent build stops the export here. A successful check leaves
                    // the object as it is.
                    if (!iecplObject.BuildInfo.IsConsistent)
                    {
                        result.Exception = new ExportException("Openness_FeedBack_ExportingNotConsistent");
                        result.ReturnCode = CommandReturnCodes.Failed;
                        return result;
                    }
                }

                // The command target is swapped to the generic handler for the call and then
                // restored to this instance. If that call throws, the target is not restored.
                command.CommandTarget = WorkingContext.DlcManager.Load("Siemens.Automation.DataExchange.Export.ContextExportHandler", true) as ICommandTarget;
                result = command.CommandTarget.Execute(command);
                // The restore runs before the registration is disposed at the end of the using
                // block.
                command.CommandTarget = this;
            }

            return result;
        }

        /// <summary>
        /// Returns a localized description of the command.
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="simpleDescription">simple description</param>
        /// <param name="detailedDescription">detailed description</param>
        /// <param name="tooltipText">tooltip text</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = m_OpnsUndoDescriptionProvider.GetDescription(command);
        }

        /// <summary>
        /// Checks whether the command can be executed without being recorded and thus returns TargetUndoBehavior.None.
        /// </summary>
        /// <param name="command">the command to examine</param>
        /// <returns>TargetUndoBehavior.None</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Export changes nothing in the project, so no undo record is made.
            return TargetUndoBehavior.None;
        }

        /// <summary>
        /// Checks whether this command target is responsible for the specified command.
        /// </summary>
        /// <param name="command">command to check for responsibilty</param>
        /// <returns>true, if the command target is responsible for the specified command</returns>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == "DataExchange.ContextExportHandler")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the state of the command UI.
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="updateUI">ui update object</param>
        /// <returns>allows command processing other providers</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // The command is disabled by default and enabled only for its own command ID.
            // Returning true lets other providers process the command as well.
            updateUI.Enabled = false;

            if (command.CommandID == "DataExchange.ContextExportHandler")
            {
                updateUI.Enabled = true;
            }

            return true;
        }
        #endregion



        /// <summary>
        /// Checks whether the export is allowed with OPN.
        /// </summary>
        /// <param name="coreObject">the object to check</param>
        /// <returns>returns true if no export service forbids the export</returns>
        private bool IsOpnsExportAllowed(ICoreObject coreObject)
        {
            // get the export service providers
            IInterfaceFilter filter = new DlcLoadFilter()
            {
                InterfaceIds = new string[]{
                    typeof(IOpnsExportService).FullName
                }
            };

            // call check function in every dlc
            foreach (IDlc dlc in this.WorkingContext.DlcManager.Load(filter))
            {
                // A loaded component that does not implement the service is ignored rather than
                // treated as a veto.
                IOpnsExportService checker = dlc as IOpnsExportService;
                if (checker != null && !checker.IsExportAllowed(coreObject))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Helper to get the core object from the command objecct
        /// </summary>
        /// <param name="commandObject">command object of the command (IBlock, ICoreObject, IBusinessLogicObject)</param>
        /// <returns>core object</returns>
        private static ICoreObject GetCoreObject(object commandObject)
        {
            // we expect a IBlock, but the IBlock does not expose the CoreObject
            // - so check for IBlock, else compute CoreObject from IBusinessLogicObject, else use service provider
            ICoreObject coreObject = commandObject as ICoreObject ?? ((IBusinessLogicObject)(commandObject as IBlock))?.CoreObject;

            if (coreObject == null)
            {
                coreObject = ServiceProviderHelper.AccessService<ICoreObject>(commandObject);
            }
            return coreObject;
        }
    }
}
