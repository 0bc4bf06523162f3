/*
 * Reports the caret position as a System.Drawing Point.
 */
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface ICaretPositionProvider
    {
        Point GetCaretPosition();
    }
}
