/*
 * Describes the toolbox button that opens a failsafe editor, supplying its label, tooltips, icons
 * and position, and runs the editor command when the button is pressed. The F-block constructor
 * needs a runtime group, puts the group name into both tooltips and enables the command. The
 * standard-block constructor picks its tooltips by whether a runtime group could be determined and
 * disables the command, so pressing the button returns an empty CommandResult. When enabled,
 * InvokeButtonCommand builds an "Application.EditObject" command. Its target comes from
 * RetrieveFailsafeInfo, which goes from the controller target through the failsafe object factory
 * to the device's CPU model and its failsafe info core object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia;
using Resource = Siemens.Welrator.Safety.Tia.FailsafeUserFeedback;

namespace Siemens.Welrator.Safety.Editors.KopFup.EditorSupport
{
   internal class FailsafeEditorOpenCmdInfo : IEditorOpenCmdInfo
   {
      #region Fields

      /// <summary>
      /// These resource keys are resolved against FailsafeUserFeedback when the constructors build
      /// the icons; nameof ties each key to an existing resource member at compile time.
      /// </summary>
      private const string ToolboxIconNormal = nameof(Resource.F_Configuration_Normal);
      private const string ToolboxIconHovered = nameof(Resource.F_Configuration_Hovered);
      private const string ToolboxIconPressed = nameof(Resource.ConfigurationIcon_Pressed);

      private readonly ICommandProcessor m_CommandProcessor;
      private readonly ICoreObject m_ControllerTarget;
      /// <summary>
      /// Stays null when the standard-block constructor is used.
      /// </summary>
      private readonly IFRuntimegroup m_RuntimeGroupInfo;

      private readonly MultiLanguageString m_CascadedTooltip;
      private readonly MultiLanguageString m_Tooltip;
      private readonly MultiLanguageString m_ButtonText;
      private readonly ImageResource m_ToolboxIconNormal;
      private readonly ImageResource m_ToolboxIconPressed;
      private readonly ImageResource m_ToolboxIconHovered;
      /// <summary>
      /// Gates InvokeButtonCommand: only the F-block constructor sets it to true.
      /// </summary>
      private readonly bool m_ExecuteCommand;
      private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
      #endregion

      #region Constructors

      /// <summary>
      /// Contructor For an F-Block
      /// </summary>
      public FailsafeEditorOpenCmdInfo(ICommandProcessor commandProcessor,
         IFailsafeObjectFactory failsafeObjectFactory,
         IFRuntimegroup runtimeGroupInfo, string runtimeGroupName, ICoreObject controllerTarget)
      {
         m_CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
         m_RuntimeGroupInfo = runtimeGroupInfo ?? throw new ArgumentNullException(nameof(runtimeGroupInfo));
         m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
         m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));

         m_ButtonText = new MultiLanguageString(nameof(FailsafeUserFeedback.HeadingMainSafetyToRtg), typeof(FailsafeUserFeedback));
         // The runtime group name is passed as an extra argument to both tooltip strings, so the
         // shown text can name the group.
         m_Tooltip = new MultiLanguageString(nameof(FailsafeUserFeedback.TooltipMainSafety), typeof(FailsafeUserFeedback), runtimeGroupName);
         m_CascadedTooltip = new MultiLanguageString(nameof(FailsafeUserFeedback.TooltipMainSafetyCascade), typeof(FailsafeUserFeedback), runtimeGroupName);
         m_ToolboxIconNormal = new ImageResource(typeof(FailsafeUserFeedback), ToolboxIconNormal);
         m_ToolboxIconHovered = new ImageResource(typeof(FailsafeUserFeedback), ToolboxIconHovered);
         m_ToolboxIconPressed = new ImageResource(typeof(FailsafeUserFeedback), ToolboxIconPressed);

         // Enables InvokeButtonCommand for F-blocks.
         m_ExecuteCommand = true;
      }

      /// <summary>
      /// Contructor for std-block
      /// </summary>
      public FailsafeEditorOpenCmdInfo(ICommandProcessor commandProcessor, IFailsafeObjectFactory failsafeObjectFactory,
         ICoreObject controllerTarget, bool isNotDeterminable)
      {
         m_CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
         m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
         m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));

         m_ButtonText = new MultiLanguageString(nameof(FailsafeUserFeedback.HeadingMainSafetyToRtg), typeof(FailsafeUserFeedback));
         // True selects the "no runtime group available" texts; false selects the texts for an
         // F-block used from a standard block.
         if (isNotDeterminable)
         {
            m_Tooltip = new MultiLanguageString(nameof(FailsafeUserFeedback.TooltipNoRuntimegroupAvailable), typeof(FailsafeUserFeedback));
            m_CascadedTooltip = new MultiLanguageString(nameof(FailsafeUserFeedback.TooltipNoRuntimegroupAvailableCascade), typeof(FailsafeUserFeedback));
         }
         else
         {
            m_Tooltip = new MultiLanguageString(nameof(FailsafeUserFeedback.TooltipFBlockInStd), typeof(FailsafeUserFeedback));
            m_CascadedTooltip = new MultiLanguageString(nameof(FailsafeUserFeedback.TooltipFBlockInStdCascade), typeof(FailsafeUserFeedback));
         }

         m_ToolboxIconNormal = new ImageResource(typeof(FailsafeUserFeedback), ToolboxIconNormal);
         m_ToolboxIconHovered = new ImageResource(typeof(FailsafeUserFeedback), ToolboxIconHovered);
         m_ToolboxIconPressed = new ImageResource(typeof(FailsafeUserFeedback), ToolboxIconPressed);
         // With this false, InvokeButtonCommand skips command creation and returns a fresh
         // CommandResult.
         m_ExecuteCommand = false;
      }
      #endregion

      #region IFailsafeEditorOpenCmdInfo Members

      Bitmap IEditorOpenCmdInfo.GetButtonDisabledBitmap()
      {
         // Disabled and enabled states both use the normal icon, so the button looks the same
         // either way.
         return m_ToolboxIconNormal.Bitmap();
      }

      Bitmap IEditorOpenCmdInfo.GetButtonEnabledBitmap()
      {
         return m_ToolboxIconNormal.Bitmap();
      }

      Bitmap IEditorOpenCmdInfo.GetButtonHoveredBitmap()
      {
         return m_ToolboxIconHovered.Bitmap();
      }

      MultiLanguageString IEditorOpenCmdInfo.GetButtonLabelText()
      {
         return m_ButtonText;
      }

      int IEditorOpenCmdInfo.GetButtonPosition()
      {
         // The enum member is cast to int to give the button's slot in the toolbox ordering.
         return (int) ToolboxButtonOrder.Editor;
      }

      Bitmap IEditorOpenCmdInfo.GetButtonPressedBitmap()
      {
         return m_ToolboxIconPressed.Bitmap();
      }

      string IEditorOpenCmdInfo.GetButtonAccessibleName()
      {
         // The accessible name is the tooltip rendered in the "en" culture, so it does not follow
         // the UI language.
         return ((IEditorOpenCmdInfo) this).GetButtonTooltipText().ToString(CultureInfo.GetCultureInfo("en"));
      }

      MultiLanguageString IEditorOpenCmdInfo.GetButtonTooltipCascadedText()
      {
         return m_CascadedTooltip;
      }

      MultiLanguageString IEditorOpenCmdInfo.GetButtonTooltipText()
      {
         return m_Tooltip;
      }

      List<IEditorOpenCmdRelatedObjectInfo> IEditorOpenCmdInfo.GetRelatedObjects()
      {
         // No related objects are offered, and callers receive null rather than an empty list.
         return null;
      }

      bool IEditorOpenCmdInfo.CanInvokeButtonCommand(string parameterName, ICoreObject currentRelatedObject)
      {
         // Always true, so the button stays clickable for standard blocks too; there
         // InvokeButtonCommand does nothing.
         return true;
      }

      CommandResult IEditorOpenCmdInfo.InvokeButtonCommand(ICoreObject currentRelatedObject)
      {
         // This default result is returned unchanged when m_ExecuteCommand is false.
         CommandResult result = new CommandResult();
         if (m_ExecuteCommand)
         {
            List<object> args = new List<object>();
            ICommand command = m_CommandProcessor.CreateCommand("Application.EditObject", args);

            // The edit target is the controller's failsafe info object; it is null if any step in
            // RetrieveFailsafeInfo yields nothing.
            ICoreObject safetyData = RetrieveFailsafeInfo();

            args.Add(safetyData);
            // A named argument keyed by the FailsafeLeaf type name, with value IFailsafeInfo,
            // travels with the command alongside the positional target.
            command.Arguments.Add(nameof(FailsafeLeaf), FailsafeLeaf.IFailsafeInfo);

            // The F-block constructor rejects a null runtime group, and only that constructor
            // enables execution, so this holds whenever the command runs.
            if (m_RuntimeGroupInfo != null)
            {
               command.Arguments.Add("RuntimegroupInfoObject", m_RuntimeGroupInfo);
            }

            // Execute returns a command object, and its CommandResult becomes this method's
            // result.
            command = m_CommandProcessor.Execute(command);
            result = command.CommandResult;
         }
         return result;
      }

      private ICoreObject RetrieveFailsafeInfo()
      {
         // Both constructors throw on a null controller target, so the null branch is not reached
         // through them.
         if (m_ControllerTarget != null)
         {
            IProgrammableDevice device;
            m_FailsafeObjectFactory.TryCreate(m_ControllerTarget, out device);

            // If TryCreate leaves device null, or the device has no CPU model, the
            // null-conditional chain yields null instead of throwing.
            return device?.CpuModel?.FailsafeInfoCore;
         }

         return null;
      }

      #endregion
   }
}
