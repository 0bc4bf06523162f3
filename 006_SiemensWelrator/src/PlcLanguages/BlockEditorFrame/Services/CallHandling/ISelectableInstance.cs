/*
 * Internal contract with a single read-only DisplayName string.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal interface ISelectableInstance
    {
        string DisplayName { get; }
    }
}
