using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic
{
    /// <summary>
    /// Feedback-Helferklasse
    /// </summary>
    internal class FeedBackHelper
    {
        /// <summary>
        /// Konstruktor: Instanzieren der 'FeedBackHelper'-Klasse
        /// </summary>
        /// <param name="feedbackContext">Jeder Command erhält einen FeedbackContext, in den die von ihm oder seinen Subcommand erzeugten
        /// Feedbackelement-Objekte eingehängt werden.</param>
        /// <param name="feedBackId">Der eindeutig gewählte FeedbackID-String</param>
        public FeedBackHelper(IFeedbackContext feedbackContext, string feedBackId)
        {
            this.m_FeedBackContext = feedbackContext;
            this.m_FeedBackId = feedBackId;
        }
        /// <summary>
        /// Loggt in Abhängigkeit des gewählten DisplayStrategy-Wertes die übergebene FeedBack-Message im FeedBackContext Objekt ab.
        /// Die in den message-properties zu ersetzenden Platzhalter (z.B. [[0]]) werden dabei mit den FeedBack-Parametern ersetzt
        /// </summary>
        /// <param name="messageId">MessageID der FeedBack-Message</param>
        /// <param name="strategy">DisplayStrategy,default am besten DisplayStrategy.DefaultFromConfiguration</param>
        /// <param name="parames">Alle Parameter die ins FeedBack gelogged werden sollen. Die Parameter können im FeedBack vereint augsegeben werden</param>
        /// <returns>True wenn alles erfolgreich verlaufen ist. False wenn keine FeedBack-Message erzeugt wurde.
        /// Wenn True gibt es auf jedenfall eine wohlgeformte FeedBackMessage.</returns>
        public bool Log(string messageId, DisplayStrategy strategy, object[] parames)
        {
            // The parameters fill the message placeholders such as [[0]] in order. The result is
            // true only when the context actually produced a message, so false means nothing was
            // logged.
            var feedbackMessage = this.m_FeedBackContext.Log(this.m_FeedBackId, messageId, strategy,
                 new MessageCellParameters(null, parames));
            if (null != feedbackMessage)
                return true;
            else
                return false;
        }
        // MembersVariablen
        private IFeedbackContext m_FeedBackContext;
        /// <summary>
        /// Every message from this helper is logged under this id, which is fixed at construction.
        /// </summary>
        private string m_FeedBackId = "";
    }
}
