/*
 * Plain holder of object picker state. The last selection and container size come from the
 * constructor, tree options start at None, and tree width stays 0 until it is set.
 * CertificateObjectPickerAdapter reads and writes LastSelection to keep the picker and its
 * property value in step.
 */
using System.Drawing;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.ObjectPicker;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker
{
    internal class CertificateObjectPickerState : IObjectPickerState
    {
        public CertificateObjectPickerState(IBrowsable lastSelection, Size containerSize)
        {
            LastSelection = lastSelection;
            ContainerSize = containerSize;
            TreeOptions = ObjectPickerTreeOption.None;
        }

        #region Public Properties

        public ObjectPickerTreeOption TreeOptions { get; set; }
        public Size ContainerSize { get; set; }
        public IBrowsable LastSelection { get; set; }
        public int TreeWidth { get; set; }

        #endregion
    }
}
