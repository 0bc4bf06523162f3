// Stands in for the host framework's Siemens.Automation.Basics interface IResolver, as the PLC languages name it.
namespace Siemens.Automation.Basics
{
    public interface IResolver
    {
        /// <summary>The service of type <typeparamref name="T"/>; null if there is none.</summary>
        T Get<T>() where T : class;

        /// <summary>The service loaded under the id, as a <typeparamref name="T"/>; null if there is none.</summary>
        T Get<T>(string serviceId) where T : class;
    }
}
