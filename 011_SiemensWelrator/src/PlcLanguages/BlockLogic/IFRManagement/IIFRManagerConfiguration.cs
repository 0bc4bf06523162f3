/*
 * Configuration flag telling whether tag table download is enabled.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement
{
    public interface IIFRManagerConfiguration
    {
        bool IsTagTableDownloadEnabled { get; }
    }
}
