using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.Printing;
using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
    /// <summary>
    /// Implementation of _IPrinting for VAT/Force.
    /// </summary>
    public sealed class VarTablePrintingDlc : PrintingGrid
    {
        #region public methods
        public override void GetContent(object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        {
            if (payload == null)
            {
                throw new ArgumentNullException("payload");
            }
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            if (eventLogger == null)
            {
                throw new ArgumentNullException("eventLogger");
            }

            ICoreObject coreObjectToPrint = payload as ICoreObject;
            if ((coreObjectToPrint != null) && coreObjectToPrint.IsTypeOf(VarTableData.FullName))
            {
                // The release management service is loaded only for var table objects; any other
                // payload goes straight to the grid printing.
                var releaseManagementService = (IReleaseManagementService)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService");

                // When products are missing, the printout gets only the error message and the grid
                // content is never generated.
                if (TableCannotBePrintedBecauseOfMissingProducts(coreObjectToPrint, releaseManagementService))
                {
                    var feedbackService = (IFeedbackService)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");

                    AddMissingProductMessageToPrintout(document, coreObjectToPrint, releaseManagementService, feedbackService);
                    return;
                }
            }
            base.GetContent(payload, document, eventLogger);
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Checks if a table cannot be printed, because there are missing products
        /// </summary>
        /// <param name="coreObjectToPrint">The object to check for printing</param>
        /// <param name="releaseManagementService">The service used for checking for missing products</param>
        /// <returns><code>True</code> if the table cannot be printed because of missing products, else <code>False</code></returns>
        internal bool TableCannotBePrintedBecauseOfMissingProducts(ICoreObject coreObjectToPrint, IReleaseManagementService releaseManagementService)
        {
            // Product checks run against the target of the table, not the table object itself.
            var coreObjectList = new[] { coreObjectToPrint.GetTarget() };
            if (releaseManagementService.AreProductsInstalled(coreObjectList))
                return false;
            return true;
        }

        /// <summary>
        /// Writes a message explaining why a table cannot be printed 
        /// </summary>
        /// <param name="document">The document to be printed</param>
        /// <param name="coreObjectToPrint">The object to be printed</param>
        /// <param name="releaseManagementService">The service for retrieving missing product info</param>
        /// <param name="feedbackService">The servie for produing messages</param>
        internal void AddMissingProductMessageToPrintout(IClientContentDocument document, ICoreObject coreObjectToPrint, IReleaseManagementService releaseManagementService, IFeedbackService feedbackService)
        {
            var coreObjectList = new[] {coreObjectToPrint.GetTarget()};
            // The feedback is written into the default context so that its last message can be
            // read back as the printout text below.
            releaseManagementService.ShowMissingProductFeedback(coreObjectList, feedbackService.DefaultContext,
                                                                MessageClass.Error);
            // This relies on ShowMissingProductFeedback having just produced a message; the most
            // recent message in the default context is taken.
            string lastErrorMessage = feedbackService.DefaultContext.LastMessage.Text.ToString();

            var coreAttributes = (ICoreAttributes)coreObjectToPrint.GetAttributeSet(typeof (ICoreAttributes));

            // The content item is named after the table, and holds one SimpleText element with a
            // single SimpleTextLine.
            XmlWriter tableDescription = document.CreateClientContentItem(coreAttributes.Name);
            tableDescription.WriteStartElement("SimpleText");
            tableDescription.WriteStartElement("SimpleTextLine");
            tableDescription.WriteString(lastErrorMessage);
            tableDescription.WriteEndElement();
            tableDescription.WriteEndElement();

            // The writer is handed back to the document only after both elements are closed.
            document.AddClientContentItem(tableDescription);
        }
        #endregion
    }
}
