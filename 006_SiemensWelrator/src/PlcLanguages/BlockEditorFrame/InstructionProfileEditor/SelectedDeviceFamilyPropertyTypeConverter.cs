using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Offers the device families of the instruction profile editor, in enum order, as the only values of the
    /// "SelectedDeviceFamily" property.
    /// </summary>
    internal class SelectedDeviceFamilyPropertyTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new System.Collections.Generic.List<string>(InstructionProfileEditorView.s_DeviceFamilies));
        }
    }
}
