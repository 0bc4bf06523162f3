// Stands in for the host framework's loading of a DLC of a given version. The host here holds one version of each
// DLC, so the DLC loaded under the id is the one returned.
namespace Siemens.Automation.Basics
{
    public static class DlcManagerVersionLoadExtensions
    {
        /// <summary>The DLC loaded under <paramref name="dlcId"/>; null when no DLC has the id.</summary>
        public static object Load(this IDlcManager dlcManager, string dlcId, DlcVersion dlcVersion)
        {
            return dlcManager.Load(dlcId);
        }
    }
}
