/*
 * Declares an internal contract with a single read-only IsSafetySupported flag.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    internal interface ISafetySupportedProvider
    {
        bool IsSafetySupported { get; }
    }
}
