/*
 * Returns typed compile extensions per controller id, and list type extensions without an id.
 */
namespace Siemens.Welrator.Safety.OpcUa.Client.Integration
{
    public interface IOpcClientExtension
    {
        T GetCompileExtension<T>(string controllerId);
        T GetListTypeExtension<T>();
    }
}
