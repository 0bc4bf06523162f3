namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using Siemens.Automation.Basics;

    /// <summary>
    /// Provides additional information about the help topic.
    /// </summary>
    public class ExtendedHelpTopicReference : HelpTopicReference
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private string m_Tooltip;

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public string Tooltip
        {
            get { return this.m_Tooltip; }
        }

        public ExtendedHelpTopicReference()
        {
        }

        public ExtendedHelpTopicReference(string helpFileName, int contextId, string tooltip)
            : base(helpFileName, contextId)
        {
            this.m_Tooltip = tooltip;
        }

        /// <summary>
        /// Converts this instance to a simple help topic reference.
        /// </summary>
        /// <returns></returns>
        public HelpTopicReference GetHelpTopicReference()
        {
            // Drops the tooltip and keeps only file name and context id.
            return new HelpTopicReference(this.HelpFileName, this.ContextId);
        }
    }
}
