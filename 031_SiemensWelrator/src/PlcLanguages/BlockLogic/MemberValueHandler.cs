/*
 * Applies property writes to block interface members that arrive as set-property commands.
 * IsResponsible accepts exactly "Common.SetProperty" and "Common.SetProperties". Execute reads the
 * first command object as a MemberBrowsable and refuses writes to know-how-protected blocks. It
 * then pulls out one name/value pair and assigns the value through the adapter that
 * PropertyAdapterFactory returns for that name. A RecoverableException becomes an Error result
 * that carries the exception; any other exception propagates.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   using Siemens.Automation.Basics;
   using Siemens.Automation.Basics.DataBinding;
   using Siemens.Automation.CommonServices; // public interfaces to commands
   using Siemens.Automation.ObjectFrame;

   using Siemens.Welrator.PlcLanguages.Model;
   using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


   /// <summary>
   /// This is the handler for the plugin's MemberBrowsable set-property commands within Openness.
   /// The new values are applied through the PropertyAdapterFactory.
   /// </summary>
   internal class MemberValueHandler : DlcBase, ICommandTarget
   {
      #region ICommandTarget

      /// <summary>
      /// Produces no macro text for these commands.
      /// </summary>
      string ICommandTarget.CreateMacro(ICommand command)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         return String.Empty;
      }

      CommandResult ICommandTarget.Execute(ICommand command)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         try
         {
            // A first command object of another type throws InvalidCastException, which the
            // RecoverableException handler below does not catch.
            MemberBrowsable member = (MemberBrowsable)command.CommandObjects[0];

            // Checked before any argument is read, so no property of a protected block is touched.
            if (((IBlock)member.Parent).IsKnowHowProtected)
            {
               // we won't do any set operation for a know how protected block
               throw new UserException("FeedbackOpenness", "Openness_Fbk_SettingValueToKHPBlockMember");
            }

            // determine the proper new attribute to set
            string propertyName = String.Empty;
            string commandID = command.CommandID;
            object propertyValue = null;

            // A single set carries its property name and new value in the "Name" and "Value"
            // arguments.
            if (commandID.Equals("Common.SetProperty"))
            {
               propertyName = (command.Arguments["Name"]).ToString();
               propertyValue = command.Arguments["Value"];
            }
            else if (commandID.Equals("Common.SetProperties"))
            {
               // Only one entry is applied: whichever key the dictionary enumerates first. For
               // {StartValue: 5, Retain: true}, only one of the two is written.
               IDictionary<string, object> properties = (IDictionary<string, object>)command.Arguments["Properties"];
               propertyName = properties.Keys.First<string>();
               propertyValue = properties[propertyName];
            }

            IPropertyAdapter adapter = PropertyAdapterFactory.GetPropertyAdapter(member, propertyName);
            // The adapter does the conversion, validation and write for the value.
            adapter.PropertyValue = propertyValue;

            return new CommandResult(CommandReturnCodes.Ok);
         }
         catch (RecoverableException e)
         {
            CommandResult result = new CommandResult(CommandReturnCodes.Error)
            {
               Exception = e
            };
            return result;
         }
      }

      void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         // All three texts are set to the raw command ID.
         simpleDescription = detailedDescription = tooltipText = command.CommandID;
      }

      TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         // Tells the command framework that this change is undone by closing or reloading the
         // document.
         return TargetUndoBehavior.CloseDocumentOrReload;
      }

      bool ICommandTarget.IsResponsible(ICommand command)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         return command.CommandID == "Common.SetProperty" || command.CommandID == "Common.SetProperties";
      }

      bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
      {
         if (updateUI == null)
         {
            throw new ArgumentNullException("updateUI");
         }

         // IsResponsible throws if command is null, so only updateUI needs its own check here. The
         // method returns true whether or not the command is enabled.
         updateUI.Enabled = ((ICommandTarget)this).IsResponsible(command);
         return true;
      }

      #endregion ICommandTarget
   }
}
