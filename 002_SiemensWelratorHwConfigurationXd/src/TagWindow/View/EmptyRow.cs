/*
 * Stands in for the placeholder row of a grid. Its one editable value, TagName, reads and writes
 * the IoChannelName adapter of the row's property container. GetPropertyAdapter maps the column
 * name "TagName" to that same adapter, so the grid and the property work on one value.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// EmptyRow
    /// </summary>
    internal class EmptyRow : IEmptyRowIdentifier
    {
        /// <summary>
        /// Tag Name
        /// </summary>
        public string TagName
        {
            get 
            {
                // A missing adapter and a null value both read as an empty string rather than
                // null.
                if (this.PropertyContainer[IoChannelConstants.IoChannelName] == null || this.PropertyContainer[IoChannelConstants.IoChannelName].PropertyValue == null)
                {
                    return string.Empty;
                }

                return this.PropertyContainer[IoChannelConstants.IoChannelName].PropertyValue.ToString();
            }

            set
            {
                // Without the adapter the assignment is dropped and nothing is stored.
                if (this.PropertyContainer[IoChannelConstants.IoChannelName] != null)
                {
                    this.PropertyContainer[IoChannelConstants.IoChannelName].PropertyValue = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the IPropertyContainer
        /// </summary>
        public IPropertyContainer PropertyContainer { get; set; }

        /// <summary>
        /// The IPropertyAdapter
        /// </summary>
        /// <param name="propertyAdapterName">The property adapter name</param>
        /// <returns>The property adapter</returns>
        public IPropertyAdapter GetPropertyAdapter(string propertyAdapterName)
        {
            if (string.IsNullOrEmpty(propertyAdapterName))
            {
                return null;
            }

            if (this.PropertyContainer == null)
            {
                return null;
            }

            // Only "TagName" is resolved; any other name, an empty name or an unset container
            // yields null.
            if (propertyAdapterName == "TagName")
            {
                return this.PropertyContainer[IoChannelConstants.IoChannelName];
            }

            return null;
        }
    }
}
