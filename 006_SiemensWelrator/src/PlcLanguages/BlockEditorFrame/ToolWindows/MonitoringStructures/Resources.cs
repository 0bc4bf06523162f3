using System.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures
{
    /// <summary>
    /// The texts of the monitoring structures tool window (its column captions and empty page), by name; the grid and
    /// the container look them up under this type's full name.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager s_ResourceManager;

        public static ResourceManager ResourceManager =>
            s_ResourceManager ?? (s_ResourceManager = new ResourceManager(typeof(Resources).FullName, typeof(Resources).Assembly));
    }
}
