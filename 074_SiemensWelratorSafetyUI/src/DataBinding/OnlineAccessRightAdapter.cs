using System;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>Online Access Right adapter for WebUser</summary>
    internal class OnlineAccessRightAdapter : WebUserBaseAdapter
    {
        /// <summary>
        /// Member variable holding the Online Property Value.
        /// </summary>
        private readonly MultiLanguageString m_OnlineAccessRight;

        /// <summary>Initializes a new instance of the <see cref="OnlineAccessRightAdapter"/> class.</summary>
        /// <param name="onlineAccessRight">The online access right.</param>
        public OnlineAccessRightAdapter(MultiLanguageString onlineAccessRight)
        {
            // The value is stored as given. A null value is not rejected.
            m_OnlineAccessRight = onlineAccessRight;
        }

        /// <summary>The unique name of the property.</summary>
        protected override string PropertyName
        {
            get { return "OnlineAccessRight"; }
        }

        /// <summary>Gets the type of the adapter.</summary>
        protected override Type PropertyType
        {
            get { return typeof(MultiLanguageString); }
        }

        /// <summary>
        ///     Gets or sets the object wrapped by this adapter.
        /// </summary>
        protected override object PropertyValue
        {
            get { return m_OnlineAccessRight; }
            // Writes are ignored without error. The value is fixed at construction.
            set { }
        }
    }
}
