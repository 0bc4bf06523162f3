/*
 * Holds one id whose value names the instruction task card and has no component segment after
 * IECPL..
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public static class CommandStringsTaskCard
    {
        public const string CommandArgumentFromTaskCard = "IECPL.FromInstructionTaskCard";
    }
}
