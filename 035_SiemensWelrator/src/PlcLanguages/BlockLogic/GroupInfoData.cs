namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System.Drawing;

    /// <summary>
    /// GroupInfoData
    /// </summary>
    [PublicUse]
    public struct GroupInfoData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupInfoData"/> struct.
        /// </summary>
        public GroupInfoData(MultiLanguageString name, MultiLanguageString info, MultiLanguageString tooltip, MultiLanguageString cascadedtooltip, Icon groupicon)
        {
            // The icon is stored by reference; this struct does not dispose it.
            this.m_Name = name;
            this.m_Info = info;
            this.m_Tooltip = tooltip;
            this.m_CascadedTooltip = cascadedtooltip;
            this.m_Icon = groupicon;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupInfoData"/> struct.
        /// </summary>
        public GroupInfoData(MultiLanguageString name, MultiLanguageString info)
        {
            // This constructor leaves both tooltips and the icon null, so readers must handle
            // null.
            this.m_Name = name;
            this.m_Info = info;
            this.m_Tooltip = null;
            this.m_CascadedTooltip = null;
            this.m_Icon = null;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public MultiLanguageString Name
        {
            get { return this.m_Name; }
            // This is a mutable struct, so assigning a property on a copy, for example one
            // returned from a collection, does not change the stored value.
            set { m_Name = value; }
        }

        /// <summary>
        /// Gets or sets the info.
        /// </summary>
        /// <value>
        /// The info.
        /// </value>
        public MultiLanguageString Info
        {
            get { return this.m_Info; }
            set { m_Info = value; }
        }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        /// <value>
        /// The tooltip.
        /// </value>
        public MultiLanguageString Tooltip
        {
            get { return this.m_Tooltip; }
            set { m_Tooltip = value; }
        }

        /// <summary>
        /// Gets or sets the cascaded tooltip.
        /// </summary>
        /// <value>
        /// The cascaded tooltip.
        /// </value>
        public MultiLanguageString CascadedTooltip
        {
            get { return this.m_CascadedTooltip; }
            set { m_CascadedTooltip = value; }
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public Icon GroupIcon
        {
            get { return this.m_Icon; }
            set { m_Icon = value; }
        }

        private MultiLanguageString m_Name;
        private MultiLanguageString m_Info;
        private MultiLanguageString m_Tooltip;           // may come from group itself or from contained instance
        private MultiLanguageString m_CascadedTooltip;
        private Icon m_Icon;
    }
}
