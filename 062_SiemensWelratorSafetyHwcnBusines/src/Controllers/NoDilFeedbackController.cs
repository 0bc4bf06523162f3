/*
 * Sends messages through the common feedback service for the no-dil business logic. LoadService
 * loads the service through the context's DLC manager and puts its default context into
 * message-list mode. Either send method does nothing until that load has succeeded. The
 * message-box method switches the shared default context into modal box mode, logs, reads the
 * user's answer, and then puts the context back into list mode. Unload only drops the reference.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Resources;
using FeedbackService = global::Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers
{
    /// <summary>
    /// This controller is used to trigger feedback service messages.
    /// </summary>
    internal class NoDilFeedbackController : NoDilControllerBase, INoDilBLService, INoDilFeedbackController
    {
        private IFeedbackService Feedbackservice { get; set; }

        internal NoDilFeedbackController(IWorkingContext context)
            : base(context)
        {
        }

        #region Controller Interface implementation <INoDilBLService>

        bool INoDilBLService.LoadService()
        {
            if (ControllerContext == null)
                return false;

            // The second argument asks the DLC manager for the feedback service by name, and the
            // result is cast to the interface; a failed load or cast leaves the field null.
            Feedbackservice = (ControllerContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService", true)) as IFeedbackService;
            if (Feedbackservice == null)
                return false;

            // List mode becomes the normal state of the default context.
            // SendMessageToMessageBoxContext restores this state after each modal message.
            Feedbackservice.DefaultContext.SetShallAddToMessageList(true);

            return true;
        }

        bool INoDilBLService.UnloadService()
        {
            // The service is not unloaded from the DLC manager here; dropping the reference only
            // turns later sends into no-ops.
            Feedbackservice = null;
            return true;
        }

        #endregion
        #region INoDilFeedbackController Interface Members

        void INoDilFeedbackController.SendMessageToDefaultContext(string feedbackServiceId, string messageId, string[] messageParameters)
        {
            // The call is skipped silently when the service was never loaded or was already
            // unloaded.
            Feedbackservice?.DefaultContext.Log(feedbackServiceId, messageId, DisplayStrategy.Procedural, new MessageCellParameters(null, messageParameters));
        }

        bool INoDilFeedbackController.SendMessageToMessageBoxContext(string titleId, string feedbackServiceId, string messageId, string[] messageParameters)
        {
            if (Feedbackservice == null)
                return false;

            // A null or empty titleId keeps whatever title the default context already had;
            // otherwise the id is resolved against StringResources.
            Feedbackservice.DefaultContext.TitleMultiLanguageString = !titleId.IsNullOrEmpty() ? new MultiLanguageString(titleId, typeof(StringResources)) : Feedbackservice.DefaultContext.TitleMultiLanguageString;

            // The default context is shared, so both flags are switched for the modal log and
            // reset afterwards.
            Feedbackservice.DefaultContext.SetShallDisplayMessageBox(true);
            Feedbackservice.DefaultContext.SetShallAddToMessageList(false);

            bool result = false;
            IMessageCell messageCell = Feedbackservice.DefaultContext.Log(feedbackServiceId, messageId, DisplayStrategy.DisplayModal, new MessageCellParameters(null, messageParameters));
            if (messageCell != null)
            {
                // Only an explicit YES gives true. Any other answer, or a null message cell, gives
                // false.
                if (messageCell.ConfirmationResult.Equals(FeedbackService.ConfirmationResult.YES))
                {
                    result = true;
                }
            }

            // These calls restore the list-mode state set by LoadService, so later
            // SendMessageToDefaultContext calls log to the message list again.
            Feedbackservice.DefaultContext.SetShallDisplayMessageBox(false);
            Feedbackservice.DefaultContext.SetShallAddToMessageList(true);

            return result;
        }

        #endregion
    }
}
