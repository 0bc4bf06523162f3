// Stands in for the host framework's Siemens.Automation.ObjectFrame.Conversion interface IConvertPhaseHook, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConvertPhaseHook
    {
        bool OnConvert(IConvertInfo conversionInfo);
    }
}
