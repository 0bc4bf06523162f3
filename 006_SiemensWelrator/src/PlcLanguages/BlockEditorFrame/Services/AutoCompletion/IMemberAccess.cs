/*
 * Getter view of a member; unlike comment and data type, the name comes from GetName with
 * DisplayFormat flags, for example DisplayFormat.Full (25).
 */
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    public interface IMemberAccess
    {
        string Comment { get; }
        string DataType { get; }
        Image Icon { get; }
        string GetName(DisplayFormat format);
    }
}
