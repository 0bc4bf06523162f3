/*
 * A searchable component that also reports whether it is active and whether it has focus.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
    internal interface ISearchableComponent: ISearchable
    {
        bool Active { get; }
        bool Focused { get; }
    }
}
