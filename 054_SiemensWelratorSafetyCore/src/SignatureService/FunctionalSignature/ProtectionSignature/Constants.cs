/*
 * Holds fixed int values for the protection-signature namespace; as const fields they are compiled
 * into every place that uses them.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
    internal static class Constants
    {
        public const int SigStart = 0x177B5;
        public const int Invalid = -1;
        public const int NoChange = 1;
        public const int SigBasicBlock = 3;
        public const int SigClusterOpen = 0xC367;
        public const int SigClusterClosed = 0x65C5;
        public const int SigSimplePropagation = 0x4E17;
    }
}
