/*
 * Public enum; Standard is 0, so it is the default value.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    public enum IdentManagerExecutionMode
    {
        Standard,
        Upgrade
    }
}
