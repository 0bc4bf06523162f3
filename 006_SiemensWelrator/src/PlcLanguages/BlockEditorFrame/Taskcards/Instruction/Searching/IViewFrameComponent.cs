/*
 * A searchable component that can also be activated on request.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
    internal interface IViewFrameComponent : ISearchableComponent
    {
        void Activate();
    }
}
