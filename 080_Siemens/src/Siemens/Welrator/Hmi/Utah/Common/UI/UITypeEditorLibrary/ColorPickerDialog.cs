/*
 * Declares a parameterless delegate for notifications that carry no data.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public delegate void ColorPickerDialogEventHandler();

}
