// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICoreBlob.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreBlob
    {
        byte[] Data { get; set; }
    }
}
