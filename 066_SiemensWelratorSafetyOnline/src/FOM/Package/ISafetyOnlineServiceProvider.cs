/*
 * A service provider type that adds nothing to System.IServiceProvider.
 */
namespace Siemens.Welrator.Safety.Online.FOM.Package
{
    public interface ISafetyOnlineServiceProvider : System.IServiceProvider
    {
    }
}
