// Stand-in for the host framework: all the DLCs of a type a resolver knows (the stand-in's resolvers know at most one
// of a type).
using System.Collections.Generic;

namespace Siemens.Automation.Basics
{
    public static class DlcResolverExtensions
    {
        public static IReadOnlyList<T> GetAll<T>(this IDlcResolver resolver) where T : class
        {
            var all = new List<T>();
            if (resolver != null && resolver.TryGet(out T dlc) && dlc != null)
            {
                all.Add(dlc);
            }
            return all;
        }
    }
}
