// Stands in for the host framework's DLC manager of a working context: loads a DLC by its id (one
// instance per id) and unloads it.
namespace Siemens.Automation.Basics
{
    public interface IDlcManager
    {
        /// <summary>The DLC loaded under <paramref name="dlcId"/>, attached on first load; null when no DLC has the id.</summary>
        object Load(string dlcId);

        /// <summary>As Load(dlcId), the DLC created with the arguments given where it is not loaded yet.</summary>
        object Load(string dlcId, object[] arguments);

        /// <summary>The DLC loaded under <paramref name="serviceId"/>; when none is, null, or for a required service (<paramref name="isRequiredService"/>) an exception.</summary>
        IDlc Load(string serviceId, bool isRequiredService);

        /// <summary>As Load(serviceId, throwOnError), of the version given.</summary>
        IDlc Load(string serviceId, string dlcVersion, bool throwOnError);

        /// <summary>The DLCs that offer one of the filter's interfaces, loaded (an empty array when none does).</summary>
        IDlc[] Load(IInterfaceFilter filter, bool loadOnlyMetaData = false);

        /// <summary>What is known of the DLCs that offer one of the filter's interfaces, without loading them.</summary>
        System.Collections.Generic.ICollection<IDlcMetaInfo> FindDlcMetaInfos(IInterfaceFilter filter);

        /// <summary>What is known of the DLC of <paramref name="serviceId"/>, without loading it; null when no DLC has the id.</summary>
        IDlcMetaInfo GetMetaInfo(string serviceId);

        /// <summary>Unloads the DLC; false where it was not loaded.</summary>
        bool Unload(object dlc);
    }
}
