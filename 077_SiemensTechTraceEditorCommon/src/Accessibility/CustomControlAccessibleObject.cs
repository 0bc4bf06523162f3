using System.Windows.Forms;
using Siemens.TechTrace.Editor.Common._Helper;

namespace Siemens.TechTrace.Editor.Common.Accessibility
{
    /// <summary>
    /// This class is the customized control AccessibleObject, which is used by accessibility client application to
    /// programmatically determine how to get the elements of the application and retrieve the value by the custom methods
    /// </summary>
    internal class CustomControlAccessibleObject : Control.ControlAccessibleObject
    {
        #region fields

        private readonly IAccessibilityHelper m_AccessibilityHelper;
        private string m_Description;

        #endregion fields

        public override string Description
        {
            get
            {
                return m_Description;
            }
        }

        public CustomControlAccessibleObject(Control ownerControl)
            : base(ownerControl)
        {
            m_AccessibilityHelper = AccessibilityHelper.Instance;
            m_Description = string.Empty;
        }

        /// <summary>
        /// Set a single key value pairs in the description
        /// </summary>
        public void SetPropertyInDescription(string propertyName, string value)
        {
            // The helper adds or replaces the key in the stored description by reference.
            m_AccessibilityHelper.EditPropertyInDescription(ref m_Description, propertyName, value);
        }
    }
}
