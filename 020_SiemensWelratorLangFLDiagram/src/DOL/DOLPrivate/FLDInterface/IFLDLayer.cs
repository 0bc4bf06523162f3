/*
 * Declares settable layer flags, a string form and an ElementLayer, plus a read-only default flag.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDLayer
    {
        bool IsLayerCode { get; set; }
        bool IsLayerDrawing { get; set; }
        string String { get; set; }
        ElementLayer ElementLayer { get; set; }
        bool IsLayerDefault { get; }
    }
}
