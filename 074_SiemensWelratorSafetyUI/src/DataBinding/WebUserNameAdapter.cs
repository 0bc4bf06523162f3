using System;
using System.ComponentModel;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>Web User Name adapter for WebUser</summary>
    internal class WebUserNameAdapter : BaseAdapter
    {
        /// <summary>
        /// Member variable holding the Web User Name.
        /// </summary>
        private string m_WebUserName;

        /// <summary>Initializes a new instance of the <see cref="WebUserNameAdapter"/> class.</summary>
        /// <param name="webUserName">The web user name.</param>
        public WebUserNameAdapter(string webUserName)
        {
            // A null name is stored as given.
            m_WebUserName = webUserName;
        }

        /// <summary>The unique name of the property.</summary>
        protected override string PropertyName
        {
            get { return "WebUserName"; }
        }

        /// <summary>Gets the type of the property.</summary>
        protected override Type PropertyType
        {
            get { return typeof(string); }
        }

        /// <summary>
        ///     Gets or sets the object wrapped by this adapter.
        /// </summary>
        protected override object PropertyValue
        {
            get { return m_WebUserName; }
            // Unlike the access-right adapters, this setter stores the value. A value that is not
            // a string becomes null.
            set { m_WebUserName = value as string; }
        }

        /// <summary>Gets a value indicating whether the adapter is readonly.</summary>
        protected override bool ReadOnly
        {
            // The adapter reports itself read-only even though the setter accepts values.
            get { return true; }
        }

        /// <summary>Gets the type converter.</summary>
        protected override TypeConverter TypeConverter
        {
            get { return null; }
        }
    }
}
