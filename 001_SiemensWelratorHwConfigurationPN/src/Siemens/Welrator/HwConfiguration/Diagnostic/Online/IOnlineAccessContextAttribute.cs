using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    /// <summary>Reads online attributes of an object through a given CPU (a redundant system, a shared device).</summary>
    public interface IOnlineAccessContextAttribute
    {
        /// <summary>The request of the attribute of the object through the CPU.</summary>
        IOnlineAccessParameterDataAttribute GetNewParameterData(ICoreObject onlineObject, ICoreObject cpu, string attributeName);

        OnlineAccessResult Get(IOnlineAccessParameterDataAttribute parameterData, out object value);
    }
}
