/*
 * Three outcomes numbered 0 to 2; NewInstance, not Error, is the default value 0.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal enum InstanceCheckResult
    {
        NewInstance,
        ExistingInstance,
        Error
    }
}
