// Stand-in for the host framework: a service asked of a browsable object (the object itself where it is of the
// type asked, else the service it provides).
namespace Siemens.Automation.Basics.Browsing
{
    public static class BrowsableServiceExtensions
    {
        public static T GetService<T>(this IBrowsable browsable) where T : class
        {
            return browsable as T ?? (browsable as System.IServiceProvider)?.GetService(typeof(T)) as T;
        }
    }
}
