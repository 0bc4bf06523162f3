/*
 * Exposes the upgrade command for one controller target by relaying it: each ICommandTarget call
 * is turned into a relay command with a fixed id, aimed at the controller target and handed to the
 * wrapped command target, which does the actual work. The relay command is created once through a
 * command processor loaded on first use. It is then reused, with its arguments, context object and
 * working context overwritten from each incoming command. As a service provider, the class offers
 * only an access control mapping that asks for the Modify operation on the controller target's
 * root object.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
   using System;
   using System.Collections.Generic;
   using Siemens.Automation.Basics;
   using Siemens.Automation.CommonServices;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
   using Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport;

   /// <summary>
   /// The <see cref="ICommandTarget"/> implementation for the instruction upgrade.
   /// </summary>
   internal sealed class PlcProgramUpgrade : ICommandTarget, IServiceProvider
   {
      /// <summary>
      /// The id this target answers to. The wrapped target only ever sees the relay id below.
      /// </summary>
      internal const string CommandID = "IECPL.BlockEditorFrame.Instructions.UpgradePlcProgram";
      private const string c_RelayCommandId = "IECPL.BlockLogic.UpdatePlcProgram";
      private readonly ICoreObject m_ControllerTarget;
      private readonly ICommandTarget m_RelayCommandTarget;
      private ICommandProcessor m_CommandProcessor;
      private ICommand m_RelayCommand;

      internal PlcProgramUpgrade(ICoreObject controllerTarget, ICommandTarget relayCommandTarget)
      {
         m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
         m_RelayCommandTarget = relayCommandTarget ?? throw new ArgumentNullException(nameof(relayCommandTarget));
      }

      /// <summary>
      /// Responsible only when the incoming id matches and the wrapped target accepts the relay
      /// command. The &amp;&amp; keeps the relay command from being built for null or foreign
      /// commands.
      /// </summary>
      bool ICommandTarget.IsResponsible(ICommand command)
           => command?.CommandID == CommandID && m_RelayCommandTarget.IsResponsible(CreateRelayCommand(command));

      bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
      {
         if (command == null || updateUi == null)
         {
            return false;
         }
         // The wrapped target's return value is ignored, and true is reported whenever both
         // arguments are non-null.
         m_RelayCommandTarget.UpdateCommandUI(CreateRelayCommand(command), updateUi);
         return true;
      }

      /// <summary>
      /// A null command fails without reaching the wrapped target.
      /// </summary>
      CommandResult ICommandTarget.Execute(ICommand command)
         => command == null ? new CommandResult(CommandReturnCodes.Unsuccessful) : m_RelayCommandTarget.Execute(CreateRelayCommand(command));

      TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
         => command == null ? TargetUndoBehavior.NoUndoRecord : m_RelayCommandTarget.GetUndoBehavior(CreateRelayCommand(command));

      string ICommandTarget.CreateMacro(ICommand command)
         => command == null ? null : m_RelayCommandTarget.CreateMacro(CreateRelayCommand(command));

      void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
      {
         if (command == null)
         {
            // For a null command, all three descriptions are set to null.
            simpleDescription = detailedDescription = tooltipText = null;
            return;
         }

         m_RelayCommandTarget.GetDescription(CreateRelayCommand(command), out simpleDescription, out detailedDescription, out tooltipText);
      }

      public object GetService(Type serviceType)
      {
         if (serviceType == typeof(IAcpMappingProvider))
         {
            // Each request builds a new mapping provider around GetAcpOperationInfo.
            return AcpMappingProviderFactory.Create(GetAcpOperationInfo);
         }

         return null;
      }

      /// <summary>
      /// Yields nothing for other command ids. For the upgrade command it yields exactly one entry,
      /// built from the relay command's first command object, the one created from the controller
      /// target.
      /// </summary>
      private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
      {
         if (command.CommandID != CommandID)
         {
            yield break;
         }

         ICommand relayCommand = CreateRelayCommand(command);

         var acpRootObject = AcpRootObjectHelper.GetFromDomainObject(relayCommand.CommandObjects[0]);

         // Because the operation "Modify" should not required an ACP we pass no ACP settings here.
         var operation = new AcpOperation("Modify", null);
         yield return new AcpOperationInfo(acpRootObject, operation);
      }

      /// <summary>
      /// The relay command is built once and then reused; later calls refresh its arguments,
      /// context object and working context from the given command.
      /// </summary>
      private ICommand CreateRelayCommand(ICommand command)
      {
         // Example: on the first call the processor is loaded and a relay command is created for
         // the controller target. A second call with different arguments returns that same
         // instance, now carrying the new arguments, context object and working context.
         var arguments = command.Arguments;
         if (m_RelayCommand != null)
         {
            m_RelayCommand.Arguments = arguments;
            m_RelayCommand.ContextObject = command.ContextObject;
            m_RelayCommand.WorkingContext = command.WorkingContext;
            return m_RelayCommand;
         }

         var commandProcessor = GetCommandProcessor(command);
         var relayCommand = commandProcessor.CreateCommand(c_RelayCommandId, new[] { m_ControllerTarget }, arguments, m_RelayCommandTarget);
         relayCommand.ContextObject = command.ContextObject;
         relayCommand.WorkingContext = command.WorkingContext;
         m_RelayCommand = relayCommand;
         return m_RelayCommand;
      }

      /// <summary>
      /// The processor is loaded by name from the working context of the first command that needs
      /// it and cached. Later commands, whatever their working context, reuse that processor.
      /// </summary>
      private ICommandProcessor GetCommandProcessor(ICommand command)
         => m_CommandProcessor ??= (ICommandProcessor)command.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
   }
}
