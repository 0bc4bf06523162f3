/*
 * Handles the OPC XML export command for an S7 controller target. It claims commands whose ID is
 * OPC.XMLExport and enables them when the first command object is a controller target. On
 * execution it builds an OpcConfiguration and OPCSettings from that object's target and the
 * command arguments, then exports. The export runs inside an infinite progress scope held in a
 * static field, so AbortExportIfRequested can turn a cancel request into an OpcException. Feedback
 * is collected in an OPCMessageListSender that is cleared for each execution. Its serialized XML
 * is returned as the command's ReturnValue, with a DisplayFeedback code when something was logged
 * or a handled error occurred.
 */
namespace Siemens.Welrator.OPC
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.ProgressService;
    using Siemens.Automation.DomainServices.StructureProvider;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Common.Toolbox;
    using Lang.Common.Toolbox;
    using Lang.IPI.OPC._ProgressSupport;
    using Siemens.Welrator.HwConfiguration.Model;
    using XmlWriter = System.Xml.XmlWriter;

    public sealed class OPCCommandTarget : AbstractDlc, ICommandTarget
    {
        public static string CommandIdOpcXmlExport { get { return "OPC.XMLExport"; } }
        /// <summary>
        /// The command being executed, stored by Execute so that DoXmlExport can pass its Arguments
        /// to the exporter factory; it must be set before DoXmlExport runs.
        /// </summary>
        private ICommand m_Command;
        /// <summary>
        /// Collects feedback messages for one execution; Execute clears it first, so messages from
        /// an earlier run do not reach the next ReturnValue.
        /// </summary>
        private OPCMessageListSender m_OpcMessageList = new OPCMessageListSender();

        /// <summary>
        /// OPC UA XML service ID.
        /// </summary>
        private const string g_OPCUAXMLServiceID = "AcfOpcUaFeedback";
        /// <summary>
        /// These message IDs are logged into the message list under g_OPCUAXMLServiceID; the
        /// cancelled ID is also compared against the MessageId of caught OpcExceptions.
        /// </summary>
        private const string g_OPCUAXMLFileProblem = "CC_OPC_UA_EXPORT_FILEPROBLEM";
        private const string g_OPCUAXMLInconsistentItem = "CC_OPC_UA_EXPORT_INCONSISTENTOBJECT";
        private const string g_OPCUAXMLCancelledExport = "CC_OPC_UA_EXPORT_CANCELLED";

        /// <summary>
        /// Is thrown when the controller was not compiled before the export.
        /// </summary>
        private const string g_OPCUAXMLNoCleanCompile = "CC_OPC_UA_EXPORT_NOCLEANCOMPILE";

        /// <summary>
        /// Static, so it is shared by every instance: DoXmlExportWithDialog sets it before the
        /// export and resets it to null after DoXmlExport returns, and AbortExportIfRequested reads
        /// it without needing an instance.
        /// </summary>
        private static IOPCUAProgessSupport s_Progress;

        private OPCCommandTarget() { }

        /// <summary>
        /// Each requested instance gets its own message list and command field; only s_Progress is
        /// shared between them.
        /// </summary>
        protected override IDlc OnRequestNewInstance() { return new OPCCommandTarget(); }
        #region Implementation of ICommandTarget

        bool ICommandTarget.IsResponsible(ICommand command) { return GetIsResponsible(command); }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }
            // Disabled is the default, so a command this target does not own stays disabled and is
            // reported with false.
            updateUI.Enabled = false;

            if (!GetIsResponsible(command))
            {
                return false;
            }
            updateUI.Enabled = GetIsEnabled(command);
            return true;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            // Cleared even before the null check, so every call starts from an empty list.
            m_OpcMessageList.Clear();
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandResult result = new CommandResult(CommandReturnCodes.Success);
            // Commands that are not ours or not enabled end as Success without exporting, as do
            // the argument and type checks below.
            if (!GetIsResponsible(command) || !GetIsEnabled(command))
            {
                return result;
            }

            // A missing or empty XMLFile argument also ends with Success and no export, even when
            // an XmlWriter argument is supplied.
            if (DoesCommandRequiredArgumentsAndNoArgumentsExist(command)) { return result; }

            //Find out what kind of Object was clicked
            ICoreObject optionalObject = GetSelectedCoreObject(command);
            if (!optionalObject.IsTypeOf(S7ControllerTargetData.FullName))
            {
                return result;
            }

            // The export and its configuration work on the selected object's target, not on the
            // selected object itself.
            ICoreObject controllerTarget = optionalObject.GetTarget();
            IOPCConfiguration config = new OpcConfiguration(controllerTarget);
            m_Command = command;
            return DoXmlExportWithDialog(controllerTarget, new OPCSettings(config, command));
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command) { return TargetUndoBehavior.Independent; }

        string ICommandTarget.CreateMacro(ICommand command) { return null; }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = "";
            detailedDescription = "";
            tooltipText = "";
        }

        #endregion

        #region Utility methods and OPC UA Service specific methods

        private bool GetIsResponsible(ICommand command)
        {
            if (command == null) { throw new ArgumentNullException("command"); }

            return command.CommandID == CommandIdOpcXmlExport;
        }

        private bool GetIsEnabled(ICommand command)
        {
            // Enabled only when the required command objects are present and the first one, read
            // at index 0 by GetSelectedCoreObject, is a controller target.
            if (DoesCommandRequiresCommandObjectsAndNoCommandObjectExists(command)) { return false; }

            if (GetSelectedCoreObject(command).IsTypeOf(S7ControllerTargetData.FullName))
            {
                return true;
            }

            return false;
        }

        private ICoreObject GetSelectedCoreObject(ICommand command)
        {
            if (command == null) { throw new ArgumentNullException("command"); }

            return command.CommandObjects[0] as ICoreObject;
        }

        private static bool DoesCommandRequiresCommandObjectsAndNoCommandObjectExists(ICommand command)
        {
            // True when objects are required and none exist; a missing CommandInfo counts as
            // requiring them, and a null list counts as empty.
            return ((command.CommandInfo == null || command.CommandInfo.RequiresCommandObjects)
                && (command.CommandObjects == null || command.CommandObjects.Count == 0));
        }

        private static bool DoesCommandRequiredArgumentsAndNoArgumentsExist(ICommand command)
        {
            // True when there are no arguments or the XMLFile argument is absent, not a string, or
            // empty; the as cast turns a non-string value into null.
            return (command.Arguments == null  ||
                    command.Arguments.Count == 0  ||
                    String.IsNullOrEmpty(command.Arguments["XMLFile"] as string));
        }

        /// <summary>
        /// Aborts the command execution to ensure that a canceled opc ua download is not reported to the user.
        /// </summary>
        public static void AbortExportIfRequested()
        {
            // Does nothing while s_Progress is null; otherwise a pending cancel throws the
            // cancelled OpcException, which DoXmlExport catches by its message ID and turns into
            // DisplayFeedback.
            if (s_Progress != null)
            {
                if (s_Progress.IsCancelRequested)
                {
                    throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_CANCELLED);
                }
            }
        }

        #endregion //Utility methods and OPC UA Service specific methods

        #region RequestHandler

        private CommandResult DoXmlExportWithDialog(ICoreObject controllerTarget, OPCSettings settings)
        {
            IProgressService progress = ProgressServiceAccess.GetFromWorkingContext(WorkingContext);
            var result = new CommandResult(CommandReturnCodes.Success);

            // The using block disposes the progress support after the export, whether DoXmlExport
            // returns or throws.
            using (IOPCUAProgessSupport progressSupport = new OPCUAInfiniteProgressSupport(WorkingContext))
            {
                // Published through the static field so that AbortExportIfRequested can see the
                // cancel flag while the export runs.
                s_Progress = progressSupport;
                s_Progress.BeginProgress();

                result = DoXmlExport(controllerTarget, settings);

                s_Progress = null;
            }

            return result;
        }

        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", 
            Justification = "Diese Exception wird auf keinen Fall jemals zu Gesicht bekommt.")]
        private CommandResult DoXmlExport(ICoreObject controllerTarget, OPCSettings settings)
        {
            if (controllerTarget == null) { throw new ArgumentNullException("controllerTarget"); }
          
            //Result object for returning the success of the command execution
            var result = new CommandResult(CommandReturnCodes.Success);

            //Used only in error feedback
            string fileName = settings.FileName;

            try
            {
                IOpcXmlExporter opcXml;
                // An XmlWriter taken from the command arguments is written to but not created or
                // disposed here; otherwise the export writes to a new UTF-8 file at FileName,
                // indented with four spaces.
                if (settings.XmlWriter != null)
                {
                    opcXml = OpcXmlExporterFactory.CreateOpcXmlExporterForPLC(controllerTarget, settings, m_Command.Arguments);

                    try
                    {
                        // no consistency check hear, due to incremental export
                        opcXml.Export(settings.XmlWriter, ExportContext.PLC);
                    }
                    catch (Exception)
                    {
                        // After a failed export, the consistency check decides the outcome. If the
                        // object is inconsistent, the exception is swallowed and a
                        // no-clean-compile message naming the controller is logged, which later
                        // yields the inconsistent-object feedback. If it is consistent, the
                        // original exception is rethrown to the outer handlers.
                        if (!opcXml.CheckConsistency(m_OpcMessageList))
                        {
                            // The name is null when the attribute set is missing; the message list
                            // then writes it as an empty parameter.
                            string objectName = ((controllerTarget.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes)?.Name);
                            m_OpcMessageList.Log(g_OPCUAXMLServiceID, g_OPCUAXMLNoCleanCompile, objectName);
                        }
                        else
                        {
                            throw;
                        }
                    }


                }
                else
                {
                    // Creating the writer opens the file, so missing rights or a locked path
                    // surface here as UnauthorizedAccessException or IOException, which are
                    // handled below.
                    using (XmlWriter xmlWriter = XmlWriter.Create(fileName, new System.Xml.XmlWriterSettings()
                    {
                        Encoding = Encoding.UTF8,
                        Indent = true,
                        IndentChars = "    ",
                        ConformanceLevel = System.Xml.ConformanceLevel.Document,
                        OmitXmlDeclaration = false
                    }))
                    {
                        opcXml = OpcXmlExporterFactory.CreateOpcXmlExporterForPLC(controllerTarget, settings, m_Command.Arguments);

                        // Here the check runs before writing, but the file already exists because
                        // the writer was created first. An inconsistent object gets no export
                        // content, and anything the check logged yields the inconsistent-object
                        // feedback after the try.
                        if (opcXml.CheckConsistency(m_OpcMessageList))
                        {
                            opcXml.Export(xmlWriter, ExportContext.PLC);
                        }
                    }
                }
            }
            catch (System.UnauthorizedAccessException )
            {
                // File access errors log the file-problem message with the file name, return the
                // serialized list as ReturnValue and attach an OpcException for display.
                result.ReturnCode = CommandReturnCodes.DisplayFeedback;
                result.Exception = new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FILEPROBLEM, settings.FileName);
                m_OpcMessageList.Log(g_OPCUAXMLServiceID, g_OPCUAXMLFileProblem, fileName);
                result.ReturnValue = m_OpcMessageList.GetData();
                return result;
            }
            catch (System.IO.IOException)
            {
                result.ReturnCode = CommandReturnCodes.DisplayFeedback;
                result.Exception = new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FILEPROBLEM, settings.FileName);
                m_OpcMessageList.Log(g_OPCUAXMLServiceID, g_OPCUAXMLFileProblem, fileName);
                result.ReturnValue = m_OpcMessageList.GetData();
                return result;
            }
            catch (OpcException ex) when (ex.MessageId == g_OPCUAXMLCancelledExport)
            {
                // Only the cancelled message ID is matched by this clause; other OpcExceptions are
                // not caught here.
                result.ReturnCode = CommandReturnCodes.DisplayFeedback;
                result.Exception = ex;
                m_OpcMessageList.Log(g_OPCUAXMLServiceID, ex.MessageId, settings.FileName);
                result.ReturnValue = m_OpcMessageList.GetData();
                return result;
            }
            catch (RecoverableException)
            {
                // Recoverable failures report export-failed with the PLC name, but log the
                // file-problem ID with the file name.
                result.ReturnCode = CommandReturnCodes.DisplayFeedback;
                result.Exception = new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED, settings.PLCName);
                m_OpcMessageList.Log(g_OPCUAXMLServiceID, g_OPCUAXMLFileProblem, settings.FileName);
                result.ReturnValue = m_OpcMessageList.GetData();
                return result;
            }

            // This point is reached on success, or when the inconsistency path above swallowed the
            // exception. The serialized list is returned either way, and any logged message turns
            // the result into DisplayFeedback.
            result.ReturnValue = m_OpcMessageList.GetData();
            if (m_OpcMessageList.HasMessages())
            {
                result.ReturnCode = CommandReturnCodes.DisplayFeedback;
                result.Exception = new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_INCONSISTENTOBJECT, settings.PLCName);
            }

            return result;
        }
        #endregion //RequestHandler
    }
}
