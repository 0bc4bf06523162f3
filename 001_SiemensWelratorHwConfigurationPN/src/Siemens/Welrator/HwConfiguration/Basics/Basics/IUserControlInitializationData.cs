using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// What a user control of the device description (MDD) is made with: the properties it shows and its own settings
    /// as text ("Name=Value" entries separated by ';').
    /// </summary>
    public interface IUserControlInitializationData
    {
        IPropertyContainer PropertyContainer { get; }

        string InitData { get; }
    }
}
