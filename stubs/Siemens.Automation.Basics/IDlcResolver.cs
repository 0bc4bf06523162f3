// Stands in for the host framework's Siemens.Automation.Basics.IDlcResolver.
namespace Siemens.Automation.Basics
{
    public interface IDlcResolver : IResolver
    {
        new T Get<T>() where T : class;

        /// <summary>The DLC of type <typeparamref name="T"/>; false (and null) if there is none.</summary>
        bool TryGet<T>(out T dlc) where T : class;
        new T Get<T>(string serviceId) where T : class;

        /// <summary>The DLC of that service id as a <typeparamref name="T"/>; false (and null) if there is none.</summary>
        bool TryGet<T>(string serviceId, out T dlc) where T : class;
    }
}
