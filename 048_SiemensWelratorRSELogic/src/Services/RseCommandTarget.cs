/*
 * Handles a fixed set of RSE commands for the command framework: IsResponsible accepts six command
 * ids and Execute dispatches each of them by string comparison, returning Failed for any other id.
 * The reset handlers need the service provider, which PostAttach loads through the working
 * context's DLC manager, so Attach and then PostAttach must both run before those commands
 * execute. Commands carry their inputs as positional command objects or named arguments. For the
 * reset and set-property commands, malformed input yields Executed_WithWarnings rather than an
 * exception. Undo entries use a custom description, taken from a command argument or else the
 * command id.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmMessages;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using System;

namespace Siemens.Welrator.Rse.Logic.Services
{
    public class RseCommandTarget : ICommandTarget, IDlc
    {
        public RseCommandTarget()
            : base()
        {
            // Nothing in this class changes this value afterwards, so CanUnload always reports
            // Denied.
            m_CanUnload =PreDetachResults.Denied;
        }

        #region IRSE_CommandTarget Members

        /// <summary>
        /// The id strings here must stay in step with IsResponsible. An id listed there but not
        /// handled here is answered with Failed, and one handled here but not listed there is never
        /// routed to this target.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            if( command.CommandID == "Rse.SetDefaultTextForAllMessageTypes" )
                return ResetAlarmTextTemplates(command);

            if (command.CommandID == "Rse.SetDefaultTextForMessageType")
                return ResetAlarmTextTemplate(command);

            if (command.CommandID == "Rse.SetProperty")
                return SetProperty(command);

            if (command.CommandID == "Rse.Create")
            {
                // Expects exactly one command object, an RseSettingsProxy, whose RSE core object
                // is then created.
                RseSettingsProxy proxy = (command != null && command.CommandID != null && command.CommandObjects != null && command.CommandObjects.Count == 1) ? command.CommandObjects[0] as RseSettingsProxy : null;
                proxy.InternallyCreateRseCoreObject();
                var result = new CommandResult(CommandReturnCodes.Executed);
                return result; 
            }

            if (command.CommandID == "Rse.CreateAlarmClasses")
            {
                // Expects one AlarmTemplate command object. If it is missing or of another type,
                // the command still reports Executed with a null ReturnValue, so callers must
                // check the returned array.
                AlarmTemplate template = (command != null && command.CommandID != null && command.CommandObjects != null && command.CommandObjects.Count == 1) ? command.CommandObjects[0] as AlarmTemplate : null;
                IAlarmClass[] alarmClasses = null;
                if (template != null)
                    alarmClasses = template.InternallyCreateAlarmClasses();
                var result = new CommandResult(CommandReturnCodes.Executed);
                result.ReturnValue = alarmClasses;
                return result;
            }

            if (command.CommandID == "Rse.UpdateObConfiguration")
            {
                // Needs exactly two command objects, the instance data first and the OB
                // configuration service second; any other count returns Failed without touching
                // the configuration.
                if (command != null && command.CommandID != null && command.CommandObjects != null && command.CommandObjects.Count == 2)
                {
                    RseInstanceData instanceData = command.CommandObjects[0] as RseInstanceData;
                    OBConfigurationService obService = (command.CommandObjects[1] as OBConfigurationService);
                    
                    obService.InternallyUpdatedOBConfigurationDataBasedOnExistingOBs(instanceData);

                    var result = new CommandResult(CommandReturnCodes.Executed);
                    return result;
                }
                return new CommandResult(CommandReturnCodes.Failed);
            }

            return new CommandResult(CommandReturnCodes.Failed);
        }


        /// <summary>
        /// Resets the texts of every alarm text template of one instance. Exactly one command
        /// object of type IRseInstanceData is required; otherwise the result is
        /// Executed_WithWarnings and nothing is logged.
        /// </summary>
        private CommandResult ResetAlarmTextTemplates(ICommand command)
        {
            CommandResult commandResult;
            IRseInstanceData instanceData = (command != null && command.CommandID != null && command.CommandObjects != null && command.CommandObjects.Count == 1) ? command.CommandObjects[0] as IRseInstanceData : null;
            if (instanceData != null)
            {
                IFeedbackContext ctx = ((IFeedbackService)m_ServiceProvider.GetService(typeof(IFeedbackService))).DefaultContext;
                // With RSE disabled, the user is told the operation is not possible, yet the
                // result is still Executed, so the return code does not distinguish the two cases.
                if (instanceData.SettingsProxy.EnableRse)
                {
                    IRseAlarmTemplateService textTemplateService = (IRseAlarmTemplateService)m_ServiceProvider.GetService(typeof(IRseAlarmTemplateService));
                    // The template service builds these templates anew on every call rather than
                    // returning stored ones.
                    foreach (IAlarmDataTemplate item in textTemplateService.GetAlarmTextTemplates(instanceData).Values)
                    {
                        item.ResetTexts();
                    }
                    ctx.Log("RSE", "MsgResetAlarmTextTemplates", DisplayStrategy.TargetSpecific_AlarmServices, null);
                    commandResult = new CommandResult(CommandReturnCodes.Executed);
                }
                else
                {
                    ctx.Log("RSE", "MsgOperationNotPossible", DisplayStrategy.TargetSpecific_AlarmServices, null);
                    commandResult = new CommandResult(CommandReturnCodes.Executed);
                }
            }
            else
            {
                commandResult = new CommandResult(CommandReturnCodes.Executed_WithWarnings);
            }
            return commandResult;
        }


        /// <summary>
        /// Resets a single template chosen by id, so the command objects must be exactly the
        /// instance data and the id string. An id that matches no template resets nothing, logs
        /// nothing and still returns Executed.
        /// </summary>
        private CommandResult ResetAlarmTextTemplate(ICommand command)
        {
            CommandResult commandResult;
            IRseInstanceData instanceData = (command != null && command.CommandID != null && command.CommandObjects != null && command.CommandObjects.Count == 2) ? command.CommandObjects[0] as IRseInstanceData : null;
            string logicId = (command != null && command.CommandID != null && command.CommandObjects != null && command.CommandObjects.Count == 2) ? command.CommandObjects[1] as string : null;

            if (instanceData != null && logicId != null)
            {
                IFeedbackContext ctx = ((IFeedbackService)m_ServiceProvider.GetService(typeof(IFeedbackService))).DefaultContext;
                if (instanceData.SettingsProxy.EnableRse)
                {
                    IRseAlarmTemplateService textTemplateService = (IRseAlarmTemplateService)m_ServiceProvider.GetService(typeof(IRseAlarmTemplateService));
                    foreach (IAlarmDataTemplate currTemplate in textTemplateService.GetAlarmTextTemplates(instanceData).Values)
                    {
                        // The log entry is written inside the loop, once for each template whose
                        // id matches.
                        if (currTemplate.Defaults.id == logicId)
                        {
                            currTemplate.ResetTexts();
                            ctx.Log("RSE", "MsgResetAlarmTextTemplates", DisplayStrategy.TargetSpecific_AlarmServices, null);
                        }
                    }
                    commandResult = new CommandResult(CommandReturnCodes.Executed);
                }
                else
                {
                    ctx.Log("RSE", "MsgOperationNotPossible", DisplayStrategy.TargetSpecific_AlarmServices, null);
                    commandResult = new CommandResult(CommandReturnCodes.Executed);
                }
            }
            else
            {
                commandResult = new CommandResult(CommandReturnCodes.Executed_WithWarnings);
            }
            return commandResult;
        }


        /// <summary>
        /// Reads the PropertyAdapter and Value arguments. A null value is reported as
        /// Executed_WithWarnings, so this command cannot set a property to null.
        /// </summary>
        private CommandResult SetProperty(ICommand command)
        {
            CommandResult commandResult;
            IPropertyAdapter propertyAdapter = command.Arguments["PropertyAdapter"] as IPropertyAdapter;
            object propertyValue = command.Arguments["Value"];

            if (propertyAdapter != null && propertyValue != null)
            {
                propertyAdapter.SetValueWithoutCommand(propertyValue);
                commandResult = new CommandResult(CommandReturnCodes.Executed);
            }
            else
            {
                commandResult = new CommandResult(CommandReturnCodes.Executed_WithWarnings);
            }
            return commandResult;
        }


        /// <summary>
        /// Prefers the RseArgumentUndoDescription argument: a MultiLanguageString is used as it is,
        /// and any other object through its ToString. Without that argument, the command id is used
        /// for all three texts.
        /// </summary>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            object o = command.Arguments["RseArgumentUndoDescription"];
            if (o != null)
            {
                MultiLanguageString mstr = o as MultiLanguageString;
                if (mstr != null)
                {
                    simpleDescription = mstr;
                    detailedDescription = mstr;
                    tooltipText = mstr;
                }
                else
                {
                    simpleDescription = o.ToString();
                    detailedDescription = o.ToString();
                    tooltipText = o.ToString();
                }
            }
            else
            {
                simpleDescription = command.CommandID;
                detailedDescription = command.CommandID;
                tooltipText = command.CommandID;
            }
        }

        /// <summary>
        /// Every command asks the framework to take its undo text from GetDescription.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.UseCustomDescription;
        }

        /// <summary>
        /// Unlike Execute, this rejects a null CommandID with ArgumentException before comparing
        /// ids.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            if (command.CommandID == null)
                throw new ArgumentException("command.CommandId is null.");

            return (command.CommandID == "Rse.SetDefaultTextForAllMessageTypes") ||
                (command.CommandID == "Rse.SetDefaultTextForMessageType") ||
                (command.CommandID == "Rse.SetProperty") ||
                (command.CommandID == "Rse.UpdateObConfiguration") ||
                (command.CommandID == "Rse.CreateAlarmClasses") ||
                (command.CommandID == "Rse.Create");
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            throw new NotSupportedException();
        }

        public string CreateMacro(ICommand command)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDLC Members

        /// <summary>
        /// Only stores the context, which PostAttach later needs to resolve the service provider.
        /// Always returns true.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;
            return true;
        }

        public PreDetachResults CanUnload
        {
            get
            {
                return m_CanUnload;
            }
        }

        /// <summary>
        /// Uses the runtime type, so a subclass reports its own full name.
        /// </summary>
        public string ClassName
        {
            get
            {
                Type type = this.GetType();
                return type.FullName;
            }
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            // PostAttach is not run on the clone, so it has no service provider until that is
            // called.
            RseCommandTarget clone = new RseCommandTarget();
            // The clone is bound to the context passed in, not to this instance's context.
            clone.Attach(workingContext);
            return clone;
        }

        public void Detach()
        {
        }

        public void PostAttach()
        {
            // The as cast leaves the provider null if the loaded object is not an
            // IServiceProvider, and the reset commands then throw when they request services.
            m_ServiceProvider = m_WorkingContext.DlcManager.Load("Siemens.Simatic.Rse.Logic.Services.RseBusinessLogic") as IServiceProvider;
        }

        public void PreDetach()
        {
        }

        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }
        #endregion

        #region Private Members

        private IWorkingContext m_WorkingContext;
        private PreDetachResults m_CanUnload;
        private IServiceProvider m_ServiceProvider = null;

        #endregion
    }
}
