// Stands in for the host framework's Siemens.Automation.ObjectFrame.Conversion interface IConvertInfo, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConvertInfo
    {
    }
}
