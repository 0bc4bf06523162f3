/*
 * States a project can be in for debugging, with Undef as value 0 and therefore the default.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    public enum ProjectState
    {
        Undef,
        Offline,
        Online,
        Halt
    }
}
