/*
 * A top command identified by its CommandID string.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.TopCommand
{
    public interface ITopCommand
    {
        string CommandID { get; }
    }
}
