// Stands in for the host framework's extensions of the DLC resolver of a working context.
namespace Siemens.Automation.Basics.Extensions
{
    public static class DlcResolverExtensions
    {
        /// <summary>The DLC of type <typeparamref name="T"/> the resolver gives; false (and null) if none.</summary>
        public static bool TryGet<T>(this IDlcResolver resolver, out T dlc) where T : class
        {
            dlc = resolver?.Get<T>();
            return dlc != null;
        }
    }
}
