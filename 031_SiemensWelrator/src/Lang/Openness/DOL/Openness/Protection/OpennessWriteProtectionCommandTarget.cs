/*
 * Handles Openness commands that define, change, enable or disable a block's write-protection
 * password. Execute first reads the context object as an IBlockProtectionProvider and reads the
 * "Parameters" argument. It then gets the block's IIecplObjectWriteProtection service, checks that
 * the block is in the state the command ID needs, and only then calls the matching service method.
 * A RecoverableException raised on that path becomes a rollback result, while a successful call
 * reports Handled. The other members supply a description holding the block name, return no macro,
 * request no undo and keep the command disabled in the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Automation.AdvancedProtection.BL;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ICommand = Siemens.Automation.CommonServices.ICommand;
using ICommandTarget = Siemens.Automation.CommonServices.ICommandTarget;

namespace Siemens.Welrator.Lang.Openness.DOL.Openness.Protection
{
    internal class OpennessWriteProtectionCommandTarget : ICommandTarget
    {
        #region ICommandTarget implementation

        /// <inheritdoc />
        public CommandResult Execute(ICommand command)
        {            
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Only RecoverableException is caught below, so the InvalidOperationException thrown
            // for a wrong context object or a missing "Parameters" entry is a plain framework
            // exception and leaves Execute uncaught.
            try
            {
                IBlockProtectionProvider blockProtectionProvider = command.ContextObject as IBlockProtectionProvider;
                if (blockProtectionProvider == null)
                    throw new InvalidOperationException("Command.ContextObject is expected to implement interface IBlockProtectionProvider.");

                if (!command.TryGetArgument("Parameters", out IEnumerable<KeyValuePair<string, object>> parameters))
                {
                    throw new InvalidOperationException("Command.Arguments is expected to contain an entry \"Parameters\" of the type IEnumerable<KeyValuePair<string, object>>.");
                }

                // ToDictionary throws ArgumentException if the same key occurs twice, and that
                // exception also escapes the catch below.
                Dictionary<string, object> parameterMap = parameters?.ToDictionary(c => c.Key, c => c.Value);
                // Anything stored under "password" that is not a SecureString becomes null through
                // the as cast and is then reported as a missing password. These checks run before
                // the command ID is examined, so even a command that ends as NotHandled must carry
                // a valid context, parameters and password.
                SecureString password = parameterMap.TryGetValue("password") as SecureString;

                if (password == null)
                    throw AdvancedProtectionExceptionFactory.PasswordNotSpecified();

                IBlock block = blockProtectionProvider.Block;
                IIecplObjectWriteProtection writeProtection = block.GetLanguageService<IIecplObjectWriteProtection>();

                // This first switch only validates the current protection state, so a command in
                // the wrong state throws before anything is modified. An unknown ID returns
                // NotHandled here and never reaches the second switch.
                switch (command.CommandID)
                {
                    // Change requires a password that is already defined, Define requires that
                    // none is defined yet, Protect requires that the block is not yet write
                    // protected and Unprotect requires that it is.
                    case "IECPL.Openness.WriteProtection.Change":
                        if (!writeProtection.WriteProtectionPasswordDefined)
                        {
                            throw WriteProtectionExceptionFactory.PasswordNotDefined;
                        }
                        break;
                    case "IECPL.Openness.WriteProtection.Define":
                        if (writeProtection.WriteProtectionPasswordDefined)
                        {
                            throw WriteProtectionExceptionFactory.PasswordAlreadyDefined;
                        }
                        break;
                    case "IECPL.Openness.WriteProtection.Protect":
                        if (writeProtection.WriteProtected)
                        {
                            throw AdvancedProtectionExceptionFactory.ObjectIsAlreadyProtected();
                        }
                        break;
                    case "IECPL.Openness.WriteProtection.Unprotect":
                        if (!writeProtection.WriteProtected)
                        {
                            throw AdvancedProtectionExceptionFactory.ObjectIsAlreadyUnprotected();
                        }
                        break;
                    default:
                        return CommandResults.NotHandled();
                }

                // The second switch runs only for the four IDs accepted above and calls the
                // service. Each service method reports failure by returning false, which is turned
                // into OperationFailed.
                switch (command.CommandID)
                {
                    case "IECPL.Openness.WriteProtection.Change":
                        // The new password comes from the "newPassword" entry, and a value that is
                        // not a SecureString is passed on as null.
                        SecureString newPassword = parameterMap.TryGetValue("newPassword") as SecureString;
                        if (!writeProtection.ChangeWriteProtectionPassword(password, newPassword))
                            throw WriteProtectionExceptionFactory.OperationFailed;
                        break;
                    case "IECPL.Openness.WriteProtection.Define":
                        if (!writeProtection.DefineWriteProtectionPassword(password))
                            throw WriteProtectionExceptionFactory.OperationFailed;
                        break;
                    case "IECPL.Openness.WriteProtection.Protect":
                        // Protect also requires a defined password, checked here immediately
                        // before protection is enabled with the given password.
                        if (!writeProtection.WriteProtectionPasswordDefined)
                        {
                            throw WriteProtectionExceptionFactory.PasswordNotDefined;
                        }
                        if (!writeProtection.EnableWriteProtection(password))
                            throw WriteProtectionExceptionFactory.OperationFailed;
                        break;
                    case "IECPL.Openness.WriteProtection.Unprotect":
                        if (!writeProtection.DisableWriteProtection(password))
                            throw WriteProtectionExceptionFactory.OperationFailed;
                        break;
                }
            }
            catch (RecoverableException e)
            {
                // The caught exception goes to the command processor as an error with rollback and
                // no return value.
                return CommandResults.ErrorRollback(null, e);
            }

            // Reached only after the requested action succeeded, and the result carries no return
            // value.
            return CommandResults.Handled(null);
        }

        /// <inheritdoc />
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // All three outputs start as the same empty MultiLanguageString, and only
            // simpleDescription may be replaced below.
            simpleDescription = detailedDescription = tooltipText = new MultiLanguageString(string.Empty);

            // A description is built only when exactly one command object is present. With none,
            // several or a null collection, all outputs stay empty.
            if (command.CommandObjects?.Count == 1)
            {
                var blockProtectionProvider = command.CommandObjects[0] as IBlockProtectionProvider;
                // The block must also implement IIECPLObject, because the direct cast below throws
                // InvalidCastException otherwise. Its Name is passed as the argument of the
                // resource text.
                if (blockProtectionProvider != null)
                {
                    // MenuService brings it own descriptions. However, we need to deliver a not empty string to prevent
                    // the CommandProcessorService from complaining if the sub menu "IECPL.WriteProtection" gets
                    // registered by an UMAC extension rather than TIA itself.
                    simpleDescription = new MultiLanguageString(
                                                    "WriteProtectionChangePassword",
                                                    "Siemens.Simatic.Lang.BlockLogic",
                                                    "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService",
                                                    ((IIECPLObject)blockProtectionProvider.Block).Name);
                }
            }
        }

        /// <inheritdoc />
        public string CreateMacro(ICommand command)
        {
            // Returns null for every command.
            return null;
        }

        /// <inheritdoc />
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // This requests 'no undo' if the command was executed from the CommandLine.
            // From the UI, undo/redo of this command becomes already impossible by the fact
            // that the CommandProcessorService won't record any undo information at all
            // for commands that return UpdateCommandBehavior.DoesNotModifyCommandParameters.
            return TargetUndoBehavior.UndoPreventsCommitAndSave;
        }

        /// <inheritdoc />
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Responsibility is decided by the command ID alone, using exact, case-sensitive
            // string comparison. The context object and the arguments play no part.
            return command.CommandID == "IECPL.Openess.Protection.Protect" || command.CommandID == "IECPL.Openess.Protection.Unprotect";
        }

        /// <inheritdoc />
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            if (updateUI == null)
                throw new ArgumentNullException(nameof(updateUI));

            // The CommandProcessorService sets Enabled in general to true for a command, so this is
            // needed to prevent the driving UMAC command from being searchable from the menu.
            updateUI.Enabled = false;
            // Returns false for every command after disabling it.
            return false;
        }
        #endregion
    }
}
