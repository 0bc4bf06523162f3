using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Class assigned to the Plus Object Picker and describes the browsable text for a removed block connection.
    /// </summary>
    public class BlockRemoveConnectionInfo: IObjectPickerDeleteConnectionInfo
    {
        /// <summary>
        /// The m_none MLS.
        /// </summary>
        private readonly MultiLanguageString m_NoneMls = new MultiLanguageString("None", typeof(PlusRuntimegroupLeaf));

        /// <summary>
        /// Gets the browsing string.
        /// </summary>
        /// <value>
        /// The browsing string.
        /// </value>
        public MultiLanguageString BrowsingString
        {
            // Display text and connected text are the same localized "None" string.
            get { return this.ConnectedString; }
        }

        /// <summary>
        /// Gets the browsing image.
        /// </summary>
        /// <value>
        /// The browsing image.
        /// </value>
        public Image BrowsingImage
        {
            // A new bitmap is created on every read; callers own and dispose each returned image.
            get { return Global.ICO_RemoveBlock.ToBitmap(); }
        }

        /// <summary>
        /// Gets the connected string.
        /// </summary>
        /// <value>
        /// The connected string.
        /// </value>
        public MultiLanguageString ConnectedString
        {
            get { return this.m_NoneMls; }
        }

        /// <summary>
        /// Gets the deleted connection object.
        /// </summary>
        /// <value>
        /// The deleted connection object.
        /// </value>
        public object DeletedConnectionObject
        {
            // No deleted-connection object exists, matching UseDeletedConnectionObject being
            // false.
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether to use deleted connection object.
        /// </summary>
        /// <value>
        /// The use deleted connection object.
        /// </value>
        public bool UseDeletedConnectionObject
        {
            get { return false; }
        }
    }
}
