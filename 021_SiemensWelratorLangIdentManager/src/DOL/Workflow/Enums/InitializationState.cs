/*
 * Three states with implicit values None 0, Read 1, Full 2.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Enums
{
    internal enum InitializationState
    {
        None,
        Read,
        Full
    }
}
