using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Openness.Exceptions;
using Siemens.Automation.Openness.Mapper;

namespace Siemens.Welrator.Safety.Openness.Service
{
    /// <summary>
    /// A base class for openness command targets dealing with Plc Designer
    /// commands.
    /// </summary>
    internal abstract class BaseOpennessCommandTarget : AbstractDlc,
        ICommandTarget, IServiceProvider
    {
        #region Constants

        //------------------------------------------------------------
        // SET PROPERTY
        //------------------------------------------------------------
        /// <summary>
        /// Command is used to set a property value.
        /// </summary>
        protected const string SetProperty_CommandId = "Common.SetProperty";
        /// <summary>
        /// Command is used to set a property value.
        /// </summary>
        protected const string SetProperties_CommandId = "Common.SetProperties";

        /// <summary>
        /// Command is used to clean up fsh watch table.
        /// </summary>
        protected const string CleanUp_CommandId = "Siemens.Engineering.Safety.SafetySettings.CleanUp";

        //------------------------------------------------------------
        // CREATE/DELETE COMMANDS
        //------------------------------------------------------------
        /// <summary>
        /// Command is used to create a new object.
        /// </summary>
        protected const string Create_CommandId = "Common.Create";

        /// <summary>
        /// Command is used to delete (remove) objects.
        /// </summary>
        protected const string Delete_CommandId = "Common.Delete";

        /// <summary>
        /// Command is used to dynamically generate global FIO status block on start and stop compilation.
        /// </summary>
        protected const string GenerateGlobalFIOStatusBlock_CommandId =
            "Siemens.Engineering.Safety.SafetyAdministration.GenerateGlobalFIOStatusBlock";
        /// <summary>
        /// Command is used to generate a new BaseId in the main safety program of a F_CAPU.
        /// </summary>
        protected const string GenerateBaseId_CommandId =
                    "Siemens.Engineering.Safety.SafetyBaseIdProvider.GenerateBaseId";
        /// <summary>
        /// Command is used to login to safety offline program.
        /// </summary>
        protected const string AccessProtection_LoginToSafetyOfflineProgram_CommandId =
            "Siemens.Engineering.Safety.SafetyAdministration.LoginToSafetyOfflineProgram";
        /// <summary>
        /// Command is used to logoff from safety offline program.
        /// </summary>
        protected const string AccessProtection_LogoffFromSafetyOfflineProgram_CommandId =
            "Siemens.Engineering.Safety.SafetyAdministration.LogoffFromSafetyOfflineProgram";
        /// <summary>
        /// Command is used to set password to project safety offline program.
        /// </summary>
        protected const string AccessProtection_SetSafetyOfflineProgramPassword_CommandId =
            "Siemens.Engineering.Safety.SafetyAdministration.SetSafetyOfflineProgramPassword";
        /// <summary>
        /// Command is used to revoke safety offline program password.
        /// </summary>
        protected const string AccessProtection_RevokeSafetyOfflineProgramPassword_CommandId =
            "Siemens.Engineering.Safety.SafetyAdministration.RevokeSafetyOfflineProgramPassword";
        #endregion

        /// <summary>
        /// Gets the command ids handled by the target.
        /// </summary>
        protected abstract IEnumerable<string> Commands { get; }

        /// <summary>
        /// Method will be called whenever a given command needs to be
        /// executed. This typically called by the serving instance of a PEOM that is discovered by 
        /// a certain command.
        /// </summary>
        /// <param name="command">the command that needs to be executed</param>
        /// <param name="commandObject">the PEOM object on which to execute the command</param>
        /// <returns>execution result</returns>
        protected abstract CommandResult OnExecute(ICommand command, object commandObject);
        /// <summary>
        /// Returns the controller that the precondition checks run against. A RecoverableException
        /// thrown here makes Execute answer Cancel with that exception instead of letting it
        /// propagate.
        /// </summary>
        protected abstract IFCpu GetFCpu(object commandObject);

        /// <summary>
        /// Registers the services used by the target.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Each service registered here is looked up later through Resolve. That covers the
            // licence check, the rights check, the online-state check and the description returned
            // from GetDescription.
            base.Register<IFailsafeLicenseService>(Dlcs.FailsafeLicenseService);
            base.Register<ISafetyUmacAuthorization>(Dlcs.SafetyUmacAuthorizationServiceDlc);
            base.Register<IUndoDescriptionProvider>("Siemens.Automation.Openness.Mapper.UndoDescriptionProviderDlc");
            base.Register<IOnlineService>(Dlcs.PEOnlineService);
        }


        /// <summary>
        /// OnGetUndoBehavior
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        protected virtual TargetUndoBehavior OnGetUndoBehavior(ICommand command)
        {
            // Only the two set-property commands claim to be targets, and they do so without undo.
            // Every other command reports IsNotTarget unless a subclass overrides this.
            var result = TargetUndoBehavior.IsNotTarget;

            if (command.CommandID == SetProperty_CommandId || command.CommandID == SetProperties_CommandId)
            {
                result = TargetUndoBehavior.IsTargetNoUndo;
            }

            return result;
        }


        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == null)
                throw new ArgumentNullException("serviceType");

            // Answers only requests for a type this instance already implements, such as
            // ICommandTarget or a subclass type. Every other service type gets null.
            if (serviceType.IsInstanceOfType(this))
                return this;

            return null;
        }

        #endregion


        #region ICommandTarget Implementation

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // Responsibility is decided purely by command id, so the same target claims a command
            // whatever its command objects are.
            return Commands.Any(cmdId => cmdId == command.CommandID);
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (updateUi == null)
                throw new ArgumentNullException("updateUi");

            // The UI is always enabled. Whether a command may run is decided only at Execute time
            // by the precondition checks.
            updateUi.Enabled = true;
            return true;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // Exactly one command object is required. A null list, an empty list or several
            // objects all throw rather than cancel.
            if (command.CommandObjects == null ||
                command.CommandObjects.Count != 1)
            {
                throw new InvalidOperationException(string.Format(
                    "Unable to handle the given CommandObjects {0} ({1}).",
                    command.CommandObjects, command.CommandObjects?.Count));
            }
            object commandObject = command.CommandObjects[0];

            IFCpu cpu;
            try
            {
                // The controller is resolved before the verification step for every command,
                // including commands that need no verification. A recoverable failure therefore
                // cancels even those.
                cpu = GetFCpu(commandObject);
            }
            catch (RecoverableException exc)
            {
                return new CommandResult(CommandReturnCodes.Cancel, false, exc);
            }

            UserException exception;
            // Only commands listed in CommandsThatNeedVerification are checked. All other handled
            // commands go straight to OnExecute without the licence, rights, offline or
            // commissioning checks.
            if (CommandsThatNeedVerification.Any(c => c.Equals(command.CommandID)) && !AreCommandPreconditionsValid(command, cpu, out exception))
            {
                return new CommandResult(CommandReturnCodes.Cancel) { Exception = exception };
            }
            return OnExecute(command, commandObject);
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            return OnGetUndoBehavior(command);
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return String.Empty;
        }

        void ICommandTarget.GetDescription(ICommand command,
            out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText)
        {
            var provider = Resolve<IUndoDescriptionProvider>();
            // The same text is used for the simple description, the detailed description and the
            // tooltip.
            simpleDescription = detailedDescription = tooltipText = provider.GetDescription();
        }

        #endregion

        #region methods

        protected Exception CreateInvalidCommandObjectTypeException(string expectedType)
        {
            return new InvalidOperationException(
                "Wrong commandObject, expected type: '" + expectedType + "'");
        }

        /// <summary>
        /// Set property value for a PeObject.
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="commandObject">The peobject</param>
        /// <returns>The command result.</returns>
        protected CommandResult PerformSetCommand(
            ICommand command,
            object commandObject)
        {
            // A missing "Name" argument and a non-string "Name" argument both throw here.
            var adapterName = command.Arguments["Name"];
            string name = adapterName as string;
            if (name == null)
            {
                throw new InvalidOperationException(
                    string.Format(
                    "Cannot determine name of the adapter to be set (Argument: {0}).",
                    adapterName));
            }

            var newValue = command.Arguments["Value"];
            return SetPropertyValue(commandObject, name, newValue);
        }


        /// <summary>
        /// Set property value for a PeObject.
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="commandObject">The commandObject</param>
        /// <returns>The command result.</returns>
        protected CommandResult PerformMultiSetCommand(
            ICommand command,
            object commandObject)
        {
            // With no properties, or when the "Properties" argument is not a string-to-object
            // dictionary, this default result is returned unchanged.
            CommandResult result = new CommandResult(default(CommandReturnCodes));

            var properties = command.Arguments["Properties"] as IDictionary<string, object>;

            if(properties != null)
            {
                foreach(KeyValuePair<string, object> pair in properties)
                {
                    // Properties are set one by one in dictionary order, and the loop stops at the
                    // first non-Ok result. Values set before that failure stay applied, because
                    // nothing rolls them back.
                    result = SetPropertyValue(commandObject, pair.Key, pair.Value);

                    if(result.ReturnCode != CommandReturnCodes.Ok)
                    {
                        return result;
                    }
                }   
            }

            return result;
        }

        /// <summary>
        /// Checks is FCpu is valid
        /// </summary>
        /// <param name="cpu"></param>
        /// <returns></returns>
        protected bool IsFCpuValid(IFCpu cpu)
        {
            if (cpu != null && cpu.IsValid)
            {
                // A valid controller still counts as invalid when it has no CpuInformation or its
                // failsafe functionality is inactive.
                return cpu.CpuInformation?.IsFailsafeFunctionalityActive ?? false;
            }

            return false;
        }

        #region commandPreconditionsValidation

        /// <summary>
        /// Contains all commands which modify safety program
        /// and will be checked before executing 
        /// </summary>
        protected IEnumerable<string> CommandsThatNeedVerification
        {
            get
            {
                // A new list is built on every access. AccessProtectionCommands are appended so
                // that they go through the same checks as the modifying commands.
                return new List<string>
                {
                    SetProperty_CommandId,
                    SetProperties_CommandId,
                    Delete_CommandId,
                    CleanUp_CommandId,
                    Create_CommandId,
                    GenerateGlobalFIOStatusBlock_CommandId,
                    GenerateBaseId_CommandId
                }.Concat(AccessProtectionCommands);
            }
        }

        protected IEnumerable<string> AccessProtectionCommands
        {
            get
            {
                yield return AccessProtection_LoginToSafetyOfflineProgram_CommandId;
                yield return AccessProtection_LogoffFromSafetyOfflineProgram_CommandId;
                yield return AccessProtection_SetSafetyOfflineProgramPassword_CommandId;
                yield return AccessProtection_RevokeSafetyOfflineProgramPassword_CommandId;
            }
        }

        private bool AreCommandPreconditionsValid(ICommand command, IFCpu fCpu, out UserException exception)
        {
            exception = null;

            // Every check below works on the core object wrapped by the controller, not on the
            // command object itself.
            var rootCoreObject = fCpu.ExtractEncapsulatedCoreObject();

            // The checks run in a fixed order and stop at the first failure, so only one exception
            // is reported. For example, a controller that is both online and unlicensed reports
            // only the missing licence.
            if (!HasFailsafeLicense(rootCoreObject))
            {
                exception = new EngineeringMissingLicenceException();
                return false;
            }

            //Umac is activated and the command is an access protection command
            if (IsUmacActivated() && AccessProtectionCommands.Any(c => c.Equals(command.CommandID)))
            {
                exception = new SaeFunctionNotAvailableWithUmacException();
                return false;
            }

            if (IsUmacActivatedAndUserHasNoSafetyRight())
            {
                exception = new SaeNoPermissionToModifySafetyProgramException();
                return false;
            }

            // Commands may run only while the target's online state is exactly Offline. Any other
            // state fails.
            if (!IsTargetOnlineStateValid(rootCoreObject))
            {
                exception = new FailsafeOpnsOnlineException();
                return false;
            }

            if (IsFastCommissioningActive(rootCoreObject))
            {
                exception = new FailsafeOpnsFastCommissioningActiveException();
                return false;
            }

            return true;
        }

        #endregion //commandPreconditionsValidation

        /// <summary>
        /// Gets an instance of <see cref="IPropertyContainer"/> for a PeObject.
        /// </summary>
        /// <param name="commandObject">The comand object.</param>
        /// <returns>the property container</returns>
        private IPropertyContainer GetPropertyContainer(object commandObject)
        {
            var provider = commandObject as IServiceProvider;
            // A command object that is not an IServiceProvider, or that offers no container,
            // yields null, and the caller then throws.
            return provider?.GetService(
                typeof(IPropertyContainer)) as IPropertyContainer;
        }

        /// <summary>
        /// Set property value for an adarter within a property container.
        /// </summary>
        /// <param name="commandObject"><see cref="IPropertyContainer"/> that will be set</param>
        /// <param name="adapterName">Name of the adapter that will be set</param>
        /// <param name="newValue">New value for the adapter</param>
        /// <returns>the command result.</returns>
        private CommandResult SetPropertyValue(object commandObject, string adapterName, object newValue)
        {
            var container = GetPropertyContainer(commandObject);

            if (container == null)
                throw new InvalidOperationException(string.Format(
                    "The given commandObject ({0}) does not have an IPropertyContainer instance associated with it.",
                    commandObject));

            // An unknown adapter name is not rejected here. It is left to IsValidAdapterValue,
            // which treats a null adapter as invalid and throws.
            var adapter = container[adapterName];
            var result = SetPropertyValue(adapter, newValue);
            return result;
        }

        /// <summary>
        /// Set property value for an adarter.
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="newValue">New value for the adapter</param>
        /// <returns>the command result.</returns>
        private CommandResult SetPropertyValue(IPropertyAdapter adapter, object newValue)
        {
            // An invalid value throws, while a RecoverableException raised by the setter becomes a
            // Cancel result. Callers therefore see two different failure paths.
            if (!this.IsValidAdapterValue(adapter, newValue))
                throw new InvalidOperationException(string.Format(
                    "The proposed value ({0}) is not valid for the given adapter {1}.",
                    newValue, adapter));

            try
            {
                adapter.PropertyValue = newValue;
            }
            catch (RecoverableException rex)
            {
                var failureResult = new CommandResult(CommandReturnCodes.Cancel);
                failureResult.Exception = rex;
                return failureResult;
            }

            return new CommandResult(CommandReturnCodes.Ok);
        }

        /// <summary>
        /// Validates if a new property value is valid for the given adapter.
        /// </summary>
        /// <param name="adapter">The property adapter to set.</param>
        /// <param name="newValue">The new property value or <c>null</c>.</param>
        /// <returns><c>true</c>, If the value is usable within the given adapter; otherwise <c>false</c>.</returns>
        private bool IsValidAdapterValue(IPropertyAdapter adapter, object newValue)
        {
            if (adapter == null)
                return false;

            // Null is accepted for reference and nullable types but never for primitive types such
            // as int or bool.
            if (newValue == null && adapter.PropertyType.IsPrimitive)
                return false;

            // Derived types and interface implementations pass this check because it uses
            // IsInstanceOfType. For example, a string value is accepted for an adapter typed as
            // object.
            if (newValue != null && !adapter.PropertyType.IsInstanceOfType(newValue))
                return false;

            return true;
        }

        private bool HasFailsafeLicense(ICoreObject controllerTarget)
        {
            var result = Resolve<IFailsafeLicenseService>().GrantLicense(controllerTarget);
            // Any licensing result other than Granted counts as unlicensed.
            return result == LicensingResult.Granted;
        }

        private bool IsUmacActivated()
        {
            return SafetyUmacAuthorization.IsProjectProtected;
        }

        private bool IsUmacActivatedAndUserHasNoSafetyRight()
        {
            return IsUmacActivated() && !SafetyUmacAuthorization.HasUserSafetyRight();
        }


        private bool IsTargetOnlineStateValid(ICoreObject controllerTarget)
        {
            return Resolve<IOnlineService>().GetOnlineState(controllerTarget).Equals(TargetOnlineState.Offline);
        }

        private bool IsFastCommissioningActive(ICoreObject controllerTarget)
        {
            IFCpu cpuObject;
            if (!((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate(controllerTarget, out cpuObject))
            {
                // Here a controller that cannot be created throws instead of failing the
                // precondition check, so the caller gets an exception rather than a Cancel result.
                throw new ArgumentException("IFCpu could not be created from parameter", "controllerTarget");
            }

            return cpuObject.FProgramSettings.FastCommissioningEnabled;
        }

        private ISafetyUmacAuthorization SafetyUmacAuthorization
        {
            get
            {
                return Resolve<ISafetyUmacAuthorization>();
            }
        }

        #endregion methods
    }
}
