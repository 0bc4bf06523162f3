namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.HelpService
{
    #region using directives

    using System;
    using System.Text;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    #endregion using directives

    /// <summary>
    /// Help item class containing information for online help.
    /// </summary>
    public class HelpItem
    {
        /// <summary>
        /// The help ID.
        /// </summary>
        private readonly int m_HelpID = -1;

        /// <summary>
        /// The help file.
        /// </summary>
        private readonly string m_HelpFile;

        /// <summary>
        /// The help key.
        /// </summary>
        private readonly string m_HelpKey;

        /// <summary>
        /// The tool tip text.
        /// </summary>
        private readonly MultiLanguageString m_ToolTipText;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpItem"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public HelpItem(IGuiElementNode element)
        {
            // Null is rejected up front because every field below is read from the element.
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            m_HelpFile = element.HelpFile;
            m_HelpID = element.HelpId;
            // The key is stored as given; the HelpKey property lowercases it on each read.
            m_HelpKey = element.GetHelpKey();
            m_ToolTipText = element.GetToolTip();
        }

        /// <summary>
        /// Gets the help file.
        /// </summary>
        public string HelpFile
        {
            get
            {
                return m_HelpFile;
            }
        }

        /// <summary>
        /// Gets the help key.
        /// </summary>
        public string HelpKey
        {
            get
            {
                // Lowercased with the invariant culture so catalog keys match the lowercased
                // search key in HelpService; a null key throws here.
                return m_HelpKey.ToLowerInvariant();
            }
        }

        /// <summary>
        /// Gets the help ID.
        /// </summary>
        public int HelpID
        {
            get
            {
                return m_HelpID;
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public string Tooltip
        {
            get
            {
                // A missing tooltip stays null instead of becoming an empty string.
                return m_ToolTipText == null ? null : m_ToolTipText.ToString();
            }
        }

        /// <summary>
        /// Gets the extended help topic reference.
        /// </summary>
        public ExtendedHelpTopicReference ExtendedHelpTopicReference
        {
            get
            {
                // A new reference is built on each read; nothing is cached.
                return new ExtendedHelpTopicReference(HelpFile, HelpID, Tooltip);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Uses the raw key, not the lowercased HelpKey, so the output shows the casing the
            // element supplied.
            StringBuilder builder = new StringBuilder("HelpItem: ");
            builder.Append(m_HelpFile);
            builder.Append(" ");
            builder.Append(m_HelpKey);
            builder.Append(" ");
            builder.Append(m_HelpID);
            builder.Append(" ");
            builder.Append(Tooltip);
            return builder.ToString();
        }
    }
}
