/*
 * Exposes the picker context's name column info through an internal property so the OMS object
 * picker provider can install its own column caption.
 */
using Siemens.Automation.FrameApplication.ObjectPicker;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// Class to handle all properties required by ObjectPicker
    /// </summary>
    internal class OmsCommunicationObjectPickerContext : ObjectPickerContext
    {
        internal INameColumnInfo? CustomNameColumnInfo
        {
            get
            {
                return NameColumnInfo;
            }
            set
            {
                NameColumnInfo = value;
            }
        }
    }
}
