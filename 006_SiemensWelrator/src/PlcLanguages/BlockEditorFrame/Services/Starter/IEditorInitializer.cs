/*
 * Initializes an editor with its open arguments in three steps, whose names mark them as coming
 * before, during and after initialization.
 */
using Siemens.Automation.Basics;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IEditorInitializer
    {
        void Initialize(IEditor editor, NameObjectCollection arguments);

        void PostInitialize(IEditor editor, NameObjectCollection arguments);

        void PreInitialize(IEditor editor, NameObjectCollection arguments);
    }
}
