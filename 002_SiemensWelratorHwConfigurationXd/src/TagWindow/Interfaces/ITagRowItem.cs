using System.Drawing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Interfaces
{
    /// <summary>
    /// The UI row element for the tags.
    /// </summary>
    public interface ITagRowItem
    {
        /// <summary>
        /// Gets or sets the tag icon.
        /// </summary>
        Icon TagIcon
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tag name.
        /// </summary>
        string TagName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the tag.
        /// </summary>
        string TagType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the address of the tag.
        /// </summary>
        string Address
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the tag table of the tag.
        /// </summary>
        string TagTable
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the comment of the tag.
        /// </summary>
        string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// This property provides a clean interface for returning the row header of the grid.
        /// It always returns an empty string.
        /// </summary>
        string RowHeader
        {
            // Used only as the grid row header text.
            get;
        }

        /// <summary>
        /// Gets or sets the io channel reference for the tag.
        /// </summary>
        IIoChannel IoChannel
        {
            // The channel the tag is bound to. The IoType, SignalType and ChannelAddressDetails
            // members describe that channel.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the iotype of the tag.
        /// </summary>
        IoType IoType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the signal type of the tag.
        /// </summary>
        SignalType SignalType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the address details for the channel.
        /// </summary>
        AddressDetails? ChannelAddressDetails
        {
            // Nullable because a row may carry no address details for its channel.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the property container  of the tag.
        /// </summary>
        IPropertyContainer PropertyContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the row identifier.
        /// </summary>
        object RowIdent
        {
            // Identifies the row in the grid, so each row item should keep its own value.
            get;
            set;
        }

        /// <summary>
        /// Gets the property adapter with the given name.
        /// </summary>
        /// <param name="propertyAdapterName">The name of the property adapter to get.</param>
        /// <returns>The property adapter, which matches the given name.</returns>
        IPropertyAdapter GetPropertyAdapter(string propertyAdapterName);

        /// <summary>
        /// Creates a copy of the row item.
        /// </summary>
        /// <returns>The copy of the row item.</returns>
        object Clone();

        /// <summary>
        /// Releases the resources of the row item.
        /// </summary>
        void Dispose();
    }
}
