using System;
using System.Collections;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNPlausibilityExtension;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Cir;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
   // This DLC includes the methods for plausibility checks.
   public class PlausibilityInstantCheck : DlcBase, IPlausibilityInstantCheck
   {
      // working context
      private IWorkingContext m_workingContext;

      // Command processor
      private Siemens.Automation.CommonServices.ICommandProcessor m_CommandProcessor;

      public override global::Siemens.Automation.Basics.IDlc Clone(global::Siemens.Automation.Basics.IWorkingContext workingContext)
      {
         if (workingContext == null)
         {
            throw new ArgumentNullException("workingContext");
         }

         PlausibilityInstantCheck dlc = new PlausibilityInstantCheck();
         // The clone is attached to the given working context.
         if (((IDlc)dlc).Attach(workingContext) == false)
         {
            throw new Siemens.Automation.Basics.DlcManagerException("PlausibilityInstantCheck.Attach() method failed");
         }
         return dlc;
      }

      /// <summary>
      /// Determines whether [is run download plausible] [the specified controller target].
      /// </summary>
      /// <param name="controllerTarget">The controller target.</param>
      /// <param name="feedbackContext">The feedback context.</param>
      /// <param name="displayStrategy">The display strategy.</param>
      /// <param name="parentMessageCell">The parent message cell.</param>
      /// <returns>True if plausible.</returns>
      /// <exception cref="System.ArgumentNullException">
      /// controllerTarget
      /// or
      /// feedbackContext
      /// or
      /// parentMessageCell
      /// </exception>
      /// <exception cref="System.InvalidOperationException">controllerTarget parameter is in an inconsistent state</exception>
      bool IPlausibilityInstantCheck.IsRunDownloadPlausible(ICoreObject controllerTarget, IFeedbackContext feedbackContext, DisplayStrategy displayStrategy, IMessageCell parentMessageCell)
      {
         if (controllerTarget == null)
         {
            throw new ArgumentNullException("controllerTarget");
         }
         if (feedbackContext == null)
         {
            throw new ArgumentNullException("feedbackContext");
         }
         if (parentMessageCell == null)
         {
            throw new ArgumentNullException("parentMessageCell");
         }

         // Loads the working context and command processor from the target on every call; both are
         // needed by the steps below.
         if (!IsMemberInitSuccess(controllerTarget))
         {
            throw new InvalidOperationException("controllerTarget parameter is in an inconsistent state");
         }

         IDownloadInRunChecker downloadInRunChecker = m_workingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Cir.DownloadInRunChecker") as IDownloadInRunChecker;
         if(downloadInRunChecker == null)
         {
            return false;
         }
         // A controller that cannot be compiled for a change in run is rejected before the
         // costlier full compile.
         if(!downloadInRunChecker.CompileForRunPossible(controllerTarget, true))
         {
            return false;
         }

         // The device is compiled before the plausibility check, which relies on up-to-date
         // compiled data.
         if (!CompileDevice(controllerTarget, feedbackContext, displayStrategy))
         {
            return false;
         }

         return RCirUtilities.PlausibilityCheck(controllerTarget, feedbackContext, displayStrategy, parentMessageCell, null);
      }

      /// <summary>
      /// Compiles the device.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <param name="feedbackContext">The feedback context.</param>
      /// <param name="displayStrategy">The display strategy.</param>
      /// <returns>True if compilation was successful, false if not (e.g errors).</returns>
      private bool CompileDevice(ICoreObject device, IFeedbackContext feedbackContext, DisplayStrategy displayStrategy)
      {
         // Configure command arguments
         NameObjectCollection commandArgs = new NameObjectCollection();
         // Requests a full hardware rebuild with consistency checks so the check sees current
         // results.
         commandArgs.Add("CompileGroups", "HW");
         commandArgs.Add("AdditionalCompileInfo", "REBUILD_ALL");
         commandArgs.Add("CompileTypes", "CONSISTENCY");
         commandArgs.Add("FeedbackContext4Compile", feedbackContext);
         commandArgs.Add("DisplayStrategy4Compile", displayStrategy);

         // Create Command
         ICommand command = m_CommandProcessor.CreateCommand("OnlineService.Compile", new ArrayList { device }, commandArgs);

         // Compile with Command
         ICommandExecutionResult resultCommand = m_CommandProcessor.Execute(command);

         // Work with result of the executed Command
         if ((resultCommand.CommandResult.ReturnCode != CommandReturnCodes.Success)
             || ((ICompileCommandReturnValue)resultCommand.CommandResult.ReturnValue).ErrorCount > 0)
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Initializes the working context and the command processor.
      /// </summary>
      private bool IsMemberInitSuccess(ICoreObject controllerTarget)
      {
         // Short-circuit: the command processor is loaded from m_workingContext, so the context
         // must be set first.
         return InitializeWorkingContext(controllerTarget) &&
                InitializeCommanndProcessor();
      }

      private bool InitializeCommanndProcessor()
      {
         m_CommandProcessor = (ICommandProcessor)m_workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true);
         return m_CommandProcessor != null;
      }

      private bool InitializeWorkingContext(ICoreObject controllerTarget)
      {
         // Get working context by Controller CoreObject
         IHwcnBasicsFacade hwcnBasicsFacade = ((IDlc)controllerTarget.Context).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
         m_workingContext = hwcnBasicsFacade != null ? hwcnBasicsFacade.WorkingContext : null;
         bool initializeSuccess = m_workingContext != null;
         return initializeSuccess;
      }
   }
}
