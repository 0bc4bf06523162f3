using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    ///  Object Picker Name Column Info object can be used to format the view in the Object Picker for different IDL objects.
    ///  Currently this is used to set the column caption in the Object Picker.
    /// </summary>
    internal class OmsCommunicationNameColumnInfo : INameColumnInfo
    {
        #region Public Methods
        /// <summary>
        /// Sets the caption string of the Object Picker column
        /// </summary>
        public MultiLanguageString? Caption
        {
            // The caption is built from the "Column_Id" resource on every get, so it follows the
            // current UI language.
            get
            {
                MultiLanguageString certificateID = new MultiLanguageString("Column_Id", typeof(OmsCommunicationResource));
                return certificateID.ToString();
            }
        }
        /// <summary>
        /// Although defined in the interface to set a tooltip for the column caption, but as no information is available so return null always.
        /// </summary>
        public ToolTipInfo? ToolTipInfo { get; set; }
        #endregion
    }
}
