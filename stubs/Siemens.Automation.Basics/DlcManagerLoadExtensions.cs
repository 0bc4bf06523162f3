// Stands in for the host framework's loading of a DLC by id as a project-independent instance. The host here has one
// working context, so that instance is the one the manager loads under the id.
namespace Siemens.Automation.Basics
{
    public static class DlcManagerLoadExtensions
    {
        /// <summary>The DLC loaded under <paramref name="dlcId"/>; null when no DLC has the id.</summary>
        public static object Load(this IDlcManager dlcManager, string dlcId, bool isProjectIndependent)
        {
            return dlcManager.Load(dlcId);
        }
    }
}
