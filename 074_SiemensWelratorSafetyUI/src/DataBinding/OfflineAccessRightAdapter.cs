using System;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>Offline Access Right adapter for WebUser</summary>
    internal class OfflineAccessRightAdapter : WebUserBaseAdapter
    {
        /// <summary>
        /// Member variable holding the Offline Property Value.
        /// </summary>
        private readonly MultiLanguageString m_OfflineAccessRight;

        /// <summary>Initializes a new instance of the <see cref="OfflineAccessRightAdapter"/> class.</summary>
        /// <param name="offlineAccessRight">The offline access right.</param>
        public OfflineAccessRightAdapter(MultiLanguageString offlineAccessRight)
        {
            // The value is stored as given. A null value is not rejected.
            m_OfflineAccessRight = offlineAccessRight;
        }

        /// <summary>The unique name of the property.</summary>
        protected override string PropertyName
        {
            get { return "OfflineAccessRight"; }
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
            get { return m_OfflineAccessRight; }
            // Writes are ignored without error. The value is fixed at construction.
            set { }
        }
    }
}
