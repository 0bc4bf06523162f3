using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.HwcnPropertyView
{
    /// <summary>
    /// An extension of the property view of a hardware object, initialized with the edit action's data.
    /// </summary>
    public interface IPvcExtension
    {
        void Initialize(IEditActionData editData);
    }
}
