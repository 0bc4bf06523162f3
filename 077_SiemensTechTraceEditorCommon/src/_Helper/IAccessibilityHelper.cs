namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Contains methods to edit accessibility descriptions.
    /// </summary>
    interface IAccessibilityHelper
    {
        /// <summary>
        /// Extends the description by a key-value pair
        /// </summary>
        /// <param name="description">description which shall be extended</param>
        /// <param name="propertyName">property key which shall be used</param>
        /// <param name="value">value which shall be used</param>
        void EditPropertyInDescription(ref string description, string propertyName, string value);
    }
}
