// Stand-in for the host framework: Siemens.Automation.ObjectFrame.Conversion interface IConvertInstanceHook, which a
// business logic object implements to convert its own object when a project is upgraded.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConvertInstanceHook
    {
        /// <summary>Converts the object; true when it is done.</summary>
        bool OnConvert(ICoreObject objectToConvert, IConvertInfo conversionInfo);
    }
}
