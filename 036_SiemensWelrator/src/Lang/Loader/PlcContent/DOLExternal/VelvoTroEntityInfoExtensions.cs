using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// The providers of an entity by the kind of data they give (its core objects, its XML ...).
    /// </summary>
    public static class VelvoTroEntityInfoExtensions
    {
        /// <summary>The providers of the entity that give data of the type <typeparamref name="T"/>, in the order they were added.</summary>
        public static IEnumerable<VelvoTroEntityProvider<T>> GetEntityProvider<T>(this VelvoTroEntityInfo entityInfo)
        {
            return entityInfo.GetEntityProvider().OfType<VelvoTroEntityProvider<T>>();
        }
    }
}
