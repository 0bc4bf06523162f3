// Stands in for the host framework's loading of a DLC that the caller asks for as one of its own (userCreated). The
// host here keeps one instance per id, so that is the one the manager loads under the id.
namespace Siemens.Automation.Basics
{
    public static class DlcManagerUserLoadExtensions
    {
        /// <summary>The DLC loaded under <paramref name="dlcId"/>; null when no DLC has the id.</summary>
        public static object Load(this IDlcManager dlcManager, string dlcId, bool userCreated)
        {
            return dlcManager.Load(dlcId);
        }
    }
}
