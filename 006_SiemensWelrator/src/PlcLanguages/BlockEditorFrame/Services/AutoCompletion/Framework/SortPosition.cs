/*
 * Five explicit positions from -2 to 2 around Normal at 0, which is also the default value.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    public enum SortPosition
    {
        Earliest = -2,
        Earlier = -1,
        Normal = 0,
        Later = 1,
        Latest = 2,
    }
}
