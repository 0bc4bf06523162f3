/*
 * Three internal modes; Undef is 0 and is therefore what an unassigned field of this type holds.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal enum AutoCompletionListMode
    {
        Undef,
        MatchingOnly,
        FullList
    }
}
