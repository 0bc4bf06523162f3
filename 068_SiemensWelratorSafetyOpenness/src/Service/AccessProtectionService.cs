/*
 * Handles four commands that manage the password protecting a failsafe CPU's offline safety
 * program: logging in, logging off, defining a password and removing it. GetFCpu takes the CPU
 * from the SafetyAdministration command object, validates it and stores it in m_FCpu. Every loader
 * method and CheckEnvironment then read m_FCpu, so it must have been set first or they hit a null
 * CPU. OnExecute routes each command to a private Execute method, which checks the password
 * argument and the environment before calling the matching ISafetyAdministrationLoader method.
 * Those methods change the login state through the access control service or send a protection
 * command through the command processor, and they return failures as RecoverableException values
 * instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.SafetyAdministration;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Openness.Browsable;
using Siemens.Welrator.Safety.Openness.Exceptions;

namespace Siemens.Welrator.Safety.Openness.Service
{
   internal class AccessProtectionService : BaseOpennessCommandTarget, ISafetyAdministrationLoader
   {
      /// <summary>
      /// Upper bound in characters, checked only when a new password is defined; a 30-character
      /// password passes and a 31-character one is rejected.
      /// </summary>
      private const int MaxPasswordLength = 30;
      /// <summary>
      /// CPU of the command object last passed to GetFCpu; shared by all later login and password
      /// operations on this instance.
      /// </summary>
      private IFCpu m_FCpu;

      #region Properties

      /// <summary>
      /// Resolved again on every access from the registration made in OnPostAttach, as are the
      /// other three service properties.
      /// </summary>
      private IFailsafeAccessControl FailsafeAccessControl
      {
         get { return Resolve<IFailsafeAccessControl>(); }
      }

      private IFailsafePassword FailsafePassword
      {
         get { return Resolve<IFailsafePassword>(); }
      }

      private ISafetyGlobalSettings SafetyGlobalSettings
      {
         get { return Resolve<ISafetyGlobalSettings>(); }
      }

      private ICommandProcessor CommandProcessor
      {
         get { return Resolve<ICommandProcessor>(); }
      }

      #endregion

      #region Construction & Destruction

      private AccessProtectionService()
      {
      }

      protected override void OnPostAttach()
      {
         base.OnPostAttach();
         // Binds each service interface to its identifier from Dlcs so that the Resolve calls in
         // the properties can find it; the properties cannot resolve before this has run.
         Register<ISafetyGlobalSettings>(Dlcs.SafetyGlobalSettings);
         Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
         Register<IFailsafePassword>(Dlcs.FailsafePasswordService);
         Register<ICommandProcessor>(Dlcs.CommandProcessor);
      }

      #endregion

      #region BaseOpennessCommandTarget Members

      /// <summary>
      /// The four command identifiers this target answers for; OnExecute handles exactly these and
      /// returns NotSupported for anything else.
      /// </summary>
      protected override IEnumerable<string> Commands
      {
         get
         {
            yield return AccessProtection_LoginToSafetyOfflineProgram_CommandId;
            yield return AccessProtection_LogoffFromSafetyOfflineProgram_CommandId;
            yield return AccessProtection_SetSafetyOfflineProgramPassword_CommandId;
            yield return AccessProtection_RevokeSafetyOfflineProgramPassword_CommandId;
         }
      }

      protected override CommandResult OnExecute(ICommand command, object commandObject)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }
         // A command outside this target's responsibility yields NotSupported instead of an
         // exception; only a null command throws.
         if (!((ICommandTarget)this).IsResponsible(command))
         {
            return new CommandResult(CommandReturnCodes.NotSupported);
         }
         if (command.CommandID.Equals(AccessProtection_SetSafetyOfflineProgramPassword_CommandId))
         {
            return ExecuteSetSafetyOfflineProgramPassword(command);
         }
         if (command.CommandID.Equals(AccessProtection_RevokeSafetyOfflineProgramPassword_CommandId))
         {
            return ExecuteRevokeSafetyOfflineProgramPassword(command);
         }
         if (command.CommandID.Equals(AccessProtection_LoginToSafetyOfflineProgram_CommandId))
         {
            return ExecuteLoginToSafetyOfflineProgram(command);
         }
         if (command.CommandID.Equals(AccessProtection_LogoffFromSafetyOfflineProgram_CommandId))
         {
            return ExecuteLogoffFromSafetyOfflineProgram();
         }
         return new CommandResult(CommandReturnCodes.NotSupported);
      }

      /// <summary>
      /// Throws when the object is not a SafetyAdministration or when its CPU fails validation; on
      /// success the CPU is returned and also cached in m_FCpu.
      /// </summary>
      protected override IFCpu GetFCpu(object commandObject)
      {
         SafetyAdministration safetyAdministration = commandObject as SafetyAdministration;
         if (safetyAdministration == null)
         {
            throw CreateInvalidCommandObjectTypeException("safetyAdministration");
         }
         m_FCpu = safetyAdministration.GetFCpu();
         if (!OpennessFCpuValidator.IsFCpuValid(m_FCpu))
         {
            throw new InvalidFCpuException();
         }
         return m_FCpu;
      }

      #endregion

      #region ISafetyAdministrationLoader Members

      /// <summary>
      /// Defines the password with the "S7FP.DefinePassword" command, then drops the login state to
      /// Read, so the caller must log in with the new password before writing.
      /// </summary>
      RecoverableException ISafetyAdministrationLoader.SetSafetyOfflineProgramPassword(SecureString newPassword)
      {
         ICommand command = CreateSaeProtectionCommand("S7FP.DefinePassword", CommandProcessor, m_FCpu.ExtractEncapsulatedCoreObject(), newPassword);
         CommandProcessor.Execute(command);
         // A non-Ok return code or a ReturnValue of false is reported as a wrong-password error;
         // on success the caller is logged off straight afterwards.
         if (command.CommandResult.ReturnCode != CommandReturnCodes.Ok || command.CommandResult.ReturnValue.Equals(false))
         {
            return new WrongSafetyOfflineProgramPwdException();
         }
         ((ISafetyAdministrationLoader)this).LogoffFromSafetyOfflineProgram();
         return null;
      }

      RecoverableException ISafetyAdministrationLoader.RevokeSafetyOfflineProgramPassword(SecureString currentPassword)
      {
         // Logging in first checks the current password and grants Write access before the removal
         // command is sent; a failed login is returned unchanged.
         RecoverableException exception = ((ISafetyAdministrationLoader)this).LoginToSafetyOfflineProgram(currentPassword);
         if (exception != null)
         {
            return exception;
         }
         ICommand command = CreateSaeProtectionCommand("S7FP.RemovePassword", CommandProcessor, m_FCpu.ExtractEncapsulatedCoreObject(), currentPassword);
         CommandProcessor.Execute(command);
         if (command.CommandResult.ReturnCode != CommandReturnCodes.Ok || command.CommandResult.ReturnValue.Equals(false))
         {
            return new WrongSafetyOfflineProgramPwdException();
         }
         // After removal the state is reset to None, which LoginToSafetyOfflineProgram treats as
         // "no password set".
         FailsafeAccessControl.SetLoginState(m_FCpu.ExtractEncapsulatedCoreObject().Id, AccessRight.None);
         return null;
      }

      RecoverableException ISafetyAdministrationLoader.LoginToSafetyOfflineProgram(SecureString currentPassword)
      {
         // A login state of None stands for a program without a password, so this is tested before
         // the password is compared.
         if (FailsafeAccessControl.GetLoginState(m_FCpu.ExtractEncapsulatedCoreObject()) == AccessRight.None)
         {
            return new SafetyOfflineProgramPwdNotSetException();
         }
         // On a wrong password the login state stays as it was.
         if (!FailsafePassword.CheckPassword(m_FCpu, currentPassword))
         {
            return new WrongSafetyOfflineProgramPwdException();
         }
         FailsafeAccessControl.SetLoginState(
            m_FCpu.ExtractEncapsulatedCoreObject().Id,
            AccessRight.Write);
         return null;
      }

      /// <summary>
      /// Read is the logged-off state of a program that still has a password, unlike None after the
      /// password is removed.
      /// </summary>
      void ISafetyAdministrationLoader.LogoffFromSafetyOfflineProgram()
      {
         FailsafeAccessControl.SetLoginState(
            m_FCpu.ExtractEncapsulatedCoreObject().Id,
            AccessRight.Read);
      }

      #endregion

      #region Private Methods

      private CommandResult ExecuteLogoffFromSafetyOfflineProgram()
      {
         // Passing true requires an existing password, so logging off an unprotected program fails
         // with SafetyOfflineProgramPwdNotSetException.
         RecoverableException exception = CheckEnvironment(true);
         if (exception != null)
         {
            return new CommandResult(CommandReturnCodes.Nok, exception: exception);
         }
         ((ISafetyAdministrationLoader)this).LogoffFromSafetyOfflineProgram();
         return new CommandResult(CommandReturnCodes.Ok);
      }

      private CommandResult ExecuteLoginToSafetyOfflineProgram(ICommand command)
      {
         RecoverableException exception;
         SecureString password;
         exception =
            TryGetValidPassword((IList<KeyValuePair<string, object>>)command.Arguments["Parameters"],
               true, out password);
         if (exception != null)
         {
            return new CommandResult(CommandReturnCodes.Nok, exception: exception);
         }
         exception = ((ISafetyAdministrationLoader)this).LoginToSafetyOfflineProgram(password);
         if (exception == null)
         {
            return new CommandResult(CommandReturnCodes.Ok);
         }
         return new CommandResult(CommandReturnCodes.Nok, exception: exception);
      }

      private CommandResult ExecuteRevokeSafetyOfflineProgramPassword(ICommand command)
      {
         RecoverableException exception;
         SecureString currentPassword;
         exception =
            TryGetValidPassword((IList<KeyValuePair<string, object>>)command.Arguments["Parameters"],
               true, out currentPassword);
         if (exception != null)
         {
            return new CommandResult(CommandReturnCodes.Nok, exception: exception);
         }
         // The revoke performs its own login with the supplied password, so no separate login
         // command is needed first.
         exception = ((ISafetyAdministrationLoader)this).RevokeSafetyOfflineProgramPassword(currentPassword);
         if (exception == null)
         {
            return new CommandResult(CommandReturnCodes.Ok);
         }
         return new CommandResult(CommandReturnCodes.Nok, exception: exception);
      }

      private CommandResult ExecuteSetSafetyOfflineProgramPassword(ICommand command)
      {
         RecoverableException exception;
         SecureString newPassword;
         // Passing false means the program must not have a password yet and turns on the length
         // limit.
         exception = TryGetValidPassword((IList<KeyValuePair<string, object>>)command.Arguments["Parameters"],
                                         false,
                                         out newPassword);
         if (exception != null)
         {
            return new CommandResult(CommandReturnCodes.Nok, exception: exception);
         }
         exception = ((ISafetyAdministrationLoader)this).SetSafetyOfflineProgramPassword(newPassword);
         if (exception == null)
         {
            return new CommandResult(CommandReturnCodes.Ok);
         }
         return new CommandResult(CommandReturnCodes.Nok, exception: exception);
      }

      /// <summary>
      /// Checks run in a fixed order: missing or empty password, then environment, then length; the
      /// first failure is returned and the later checks are skipped.
      /// </summary>
      private RecoverableException TryGetValidPassword(IList<KeyValuePair<string, object>> args,
                                                       bool verifyLogin,
                                                       out SecureString password)
      {
         // Only the first entry of the parameter list is read, and its value must be a
         // SecureString.
         password = (SecureString)args[0].Value;
         // Null and zero length both report SafetyOfflineProgramPwdNotSetException, even for the
         // set-password command.
         if (password == null ||
             password.Length == 0)
         {
            return new SafetyOfflineProgramPwdNotSetException();
         }
         RecoverableException exception = CheckEnvironment(verifyLogin);
         if (exception != null)
         {
            return exception;
         }
         // For example, defining a 31-character password fails here, while login or revoke with
         // the same string passes this step.
         if (!verifyLogin && IsPasswordTooLong(password))
         {
            return new SafetyOfflineProgramPwdTooLongException();
         }
         return null;
      }

      /// <summary>
      /// Returns the first unmet precondition: safety modifications must be allowed; with
      /// verifyLogin true a password must already exist, and with false it must not.
      /// </summary>
      private RecoverableException CheckEnvironment(bool verifyLogin)
      {
         if (!SafetyGlobalSettings.SafetyModificationsPossible)
         {
            return new SafetyModificationsNotAllowedException();
         }
         if (verifyLogin && !m_FCpu.FailsafeProgram.HasPassword)
         {
            return new SafetyOfflineProgramPwdNotSetException();
         }
         if (!verifyLogin && m_FCpu.FailsafeProgram.HasPassword)
         {
            return new SafetyOfflineProgramPwdAlreadySetException();
         }
         return null;
      }

      private bool IsPasswordTooLong(SecureString password)
      {
         return password.Length > MaxPasswordLength;
      }

      /// <summary>
      /// The CPU is passed both as the only command object and as the "ControllerTarget" argument,
      /// and the password goes under "CurrentPassword" even when it is the new one being defined.
      /// </summary>
      private ICommand CreateSaeProtectionCommand(string commandId,
                                                  ICommandProcessor commandProcessor,
                                                  ICoreObject cpu,
                                                  SecureString currentPassword)
      {
         ICommand command = commandProcessor.CreateCommand(commandId);
         command.CommandObjects = new List<ICoreObject>
                                  {
                                     cpu
                                  };
         command.Arguments = new NameObjectCollection
                             {
                                {
                                   "ControllerTarget",
                                   cpu
                                },
                                {
                                   "CurrentPassword",
                                   currentPassword
                                }
                             };
         return command;
      }

      #endregion
   }
}
