/*
 * Empty application context type whose activity is queried with IsRunning.
 */
namespace Siemens.Welrator.Lang.Toolbox.ApplicationContext
{
    public sealed class GlobalSearchIndexer : ApplicationContext<GlobalSearchIndexer>
    { }
}
