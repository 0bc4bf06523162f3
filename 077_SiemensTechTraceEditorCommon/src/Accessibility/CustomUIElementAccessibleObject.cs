using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.TechTrace.Editor.Common._Helper;

namespace Siemens.TechTrace.Editor.Common.Accessibility
{
    /// <summary>
    /// This class is the customized UIElement AccessibleObject,which is used by accessibility client application to
    /// programmatically determine how to get the elements of the application and retrieve the value by the custom methods
    /// </summary>
    internal class CustomUIElementAccessibleObject : UIElementAccessibleObject
    {
        #region fields

        private readonly IAccessibilityHelper m_AccessibilityHelper;
        private string m_CustomDescription;

        #endregion fields

        #region properties

        /// <summary>
        /// owner UIElement
        /// </summary>
        private UIElement OwnerUiElement { get; }

        /// <summary>
        /// Gets description of the current UIElement
        /// </summary>
        public override string Description
        {
            get
            {
                //append default prefix and "HasUIElement"
                var description = $"PEUIElement;HasUIElement={OwnerUiElement.ChildUIElements.Count > 0};";
                //append custom description
                description += m_CustomDescription;
                return description;
            }
        }
        #endregion properties

        public CustomUIElementAccessibleObject(UIElement uiElement)
            : base(uiElement)
        {
            m_AccessibilityHelper = AccessibilityHelper.Instance;
            OwnerUiElement = uiElement;
        }

        /// <summary>
        /// Set a single key value pairs in the description
        /// </summary>
        public void SetPropertyInDescription(string propertyName, string value)
        {
            // Edits only the custom part; the prefix is rebuilt on every read.
            m_AccessibilityHelper.EditPropertyInDescription(ref m_CustomDescription, propertyName, value);
        }
    }
}
