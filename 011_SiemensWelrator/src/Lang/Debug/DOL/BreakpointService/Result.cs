/*
 * Three-valued outcome: true, false, or cancelled, which a plain bool cannot express.
 */
namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal enum Result
    {
        True,
        False,
        Cancel
    }
}
