using System.Collections;

namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>A request for the system data (SDBs) of a station, e.g. an upload: what its steps keep for the later ones, by key.</summary>
    public interface ISystemDataRequest
    {
        IDictionary DataCache { get; }
    }
}
