/*
 * Adapts the idents of an editor using the arguments it was opened with.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IIdentAdaptionService
    {
        void AdaptIdents(IEditor editor, NameObjectCollection arguments);
    }
}
