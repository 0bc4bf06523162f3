namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.OnlineStateInfo
{
    /// <summary>
    /// This class is an internal class that contains the information for a single online state entry
    /// </summary>
    internal class OnlineStateInfoItem
    {
        private readonly string m_StatusText;

        public string Icon { get; private set; }

        /// <summary>
        /// Status text is fixed at construction and has no setter, so a row's text cannot change
        /// afterwards; build a new item instead.
        /// </summary>
        public string StatusText
        {
            get { return m_StatusText; }
        }

        /// <summary>
        /// Tag stays writable and is not set by the constructor, so it is null until a caller
        /// assigns it.
        /// </summary>
        public object Tag { get; set; }

        public OnlineStateInfoItem(string icon, string text)
        {
            Icon = icon;
            m_StatusText = text;
        }      
    }
}
