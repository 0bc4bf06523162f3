// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.ObjectPickerNewOption: whether an object
// picker offers to create a new object, and what it offers to create.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerNewOption : IObjectPickerNewOption
    {
        public ObjectPickerNewOption(bool isAvailable, params object[] newObjectInfos)
        {
            IsAvailable = isAvailable;
            NewObjectInfos = newObjectInfos ?? new object[0];
        }

        public bool IsAvailable { get; }

        public object[] NewObjectInfos { get; }
    }
}
