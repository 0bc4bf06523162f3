/*
 * Empty application context type; activate with ActivateContext, query with IsRunning.
 */
namespace Siemens.Welrator.Lang.Toolbox.ApplicationContext
{
    public sealed class SplProjectUpgrade : ApplicationContext<SplProjectUpgrade>
    {
    }
}
