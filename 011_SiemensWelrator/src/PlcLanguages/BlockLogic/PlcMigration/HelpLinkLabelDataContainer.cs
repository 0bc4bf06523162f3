/*
 * Supplies a message-cell link label whose text is fixed at construction and whose click opens
 * context help. The click action is a new lambda each time the property is read. The lambda calls
 * ShowContextHelp with a HelpTopicReference built from the stored help file and context ID,
 * passing false.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration
{
    using System;
    using Automation.Basics;
    using Automation.CommonServices;
    using Automation.OnlineHelp;

    internal class HelpLinkLabelDataContainer : IMessageCellUILinkLabelDataContainer
    {
        /// <summary>
        /// The service, text and file must be non-null. An empty file name is accepted, and the
        /// context ID is not range-checked.
        /// </summary>
        internal HelpLinkLabelDataContainer(IHelpService helpService, MultiLanguageString labelText, string helpFile, int helpContextId)
        {
            if (helpService == null)
                throw new ArgumentNullException(nameof(helpService));
            if (labelText == null)
                throw new ArgumentNullException(nameof(labelText));
            if (helpFile == null)
                throw new ArgumentNullException(nameof(helpFile));

            m_HelpService = helpService;
            m_LabelText = labelText;
            m_HelpFile = helpFile;
            m_HelpContextId = helpContextId;
        }

        MultiLanguageString IMessageCellUILinkLabelDataContainer.MultiLanguageText => m_LabelText;

        Action IMessageCellUILinkLabelDataContainer.LinkClickedCallback =>
            () =>
            {
                m_HelpService.ShowContextHelp(new HelpTopicReference(m_HelpFile, m_HelpContextId), false);
            };

        private readonly IHelpService m_HelpService;
        private readonly MultiLanguageString m_LabelText;
        private readonly string m_HelpFile;
        private readonly int m_HelpContextId;
    }
}
