using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
   /// <summary>
   /// This class creates breakpoint information elements (messages) for the compile log view
   /// </summary>
   class BreakpointInformationCreator : IBreakpointInformationCreator
   {
      /// <summary>
      /// The working context.
      /// </summary>
      IWorkingContext WorkingContext;

      /// <summary>
      /// Gets the feedback service.
      /// </summary>
      /// <value>A reference to the feedback service.</value>
      IFeedbackService FeedbackService { get { return (IFeedbackService)this.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService"); } }

      /// <summary>
      /// Gets the command processor.
      /// </summary>
      /// <value>A reference to the command processor.</value>
      ICommandProcessor CommandProcessor { get { return this.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor; } }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="workingcontext"></param>
      public BreakpointInformationCreator(IWorkingContext workingcontext)
      {
         // The feedback service and command processor are loaded from this context on every
         // access, so a null context must be rejected here rather than fail later inside a
         // property getter.
         if (workingcontext == null)
            throw new ArgumentNullException("workingcontext");

         this.WorkingContext = workingcontext;
      }

      /// <summary>
      /// Create the message cell for a breakpoint with id 'messageId'
      /// </summary>
      /// <param name="messageId">the id of the message to create.</param>
      /// <param name="breakpoint">the breakpoint info object</param>
      /// <returns>a reference to the newly created message  cell object.</returns>
      public IMessageCell CreateMessageCell(string messageId, IBreakPoint breakpoint)
      {
         // A null or empty id yields no message cell at all, and no service is loaded in that
         // case.
         if (String.IsNullOrEmpty(messageId))
            return null;

         // A null breakpoint is not checked here, but the navigator constructor throws
         // ArgumentNullException for it. The same happens if the command processor cannot be
         // loaded, because the "as" cast gives null.
         return this.FeedbackService.CreateMessageCell("FeedbackBlocklogic", messageId, (MultiLanguageString)null,
             new MessageCellParameters(new BreakpointLocationNavigator(this.CommandProcessor, breakpoint)));
      }
   }
}
