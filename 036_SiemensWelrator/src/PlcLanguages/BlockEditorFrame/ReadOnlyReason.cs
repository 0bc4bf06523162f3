namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;

    /// <summary>
    /// The read only reason class
    /// </summary>
    public class ReadOnlyReason
    {
        #region fields
        /// <summary>
        /// Instances are immutable once built. The message is not checked and may be null.
        /// </summary>
        private readonly MultiLanguageString m_Message;
        private readonly ReadOnlyResolution m_Resolution;
        #endregion fields

        #region construction and destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyReason"/> class.
        /// </summary>
        /// <param name="message"> The message that express the reason why something is read only.</param>
        public ReadOnlyReason(MultiLanguageString message)
            : this(message, null)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyReason"/> class.
        /// </summary>
        /// <param name="message"> The message that express the reason why something is read only.</param>
        /// <param name="resolution"> The resolution object that could release the read only constraint.</param>
        public ReadOnlyReason(MultiLanguageString message, ReadOnlyResolution resolution)
        {
            // Both values are stored as given, without validation.
            m_Message = message;
            m_Resolution = resolution;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the message.
        /// </summary>
        public MultiLanguageString Message
        {
            get { return m_Message; }
        }

        /// <summary>
        /// Gets the resolution.
        /// </summary>
        public ReadOnlyResolution Resolution
        {
            get { return m_Resolution; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has resolution.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has resolution; otherwise, <c>false</c>.
        /// </value>
        public bool HasResolution
        {
            // Check this before using Resolution, which is null when no resolution was supplied.
            get { return m_Resolution != null; }
        }
        #endregion
    }
}
