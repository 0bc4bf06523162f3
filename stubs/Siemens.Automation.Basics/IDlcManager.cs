// Stands in for the host framework's DLC manager of a working context: loads a DLC by its id (one
// instance per id) and unloads it.
namespace Siemens.Automation.Basics
{
    public interface IDlcManager
    {
        /// <summary>The DLC loaded under <paramref name="dlcId"/>, attached on first load; null when no DLC has the id.</summary>
        object Load(string dlcId);

        void Unload(object dlc);
    }
}
