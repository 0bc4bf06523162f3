/*
 * Declares the one step that turns a ZI order check result into logged errors.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface
{
    internal interface IZICheckErrorLogger
    {
        void LogErrors(IZICheckResult result);
    }
}
