// Stands in for the host framework's Siemens.Automation.Basics.DataBinding enum PropertyValueKeys: the keys of a
// property value that holds several images (an icon in its sizes and read-only look, a check's images).
namespace Siemens.Automation.Basics.DataBinding
{
    public enum PropertyValueKeys
    {
        IconSmall,
        IconMedium,
        IconLarge,
        IconReadOnly,
        SelectedImage,
        UnselectedImage,
        CorrectImage,
        WrongImage,
    }
}
