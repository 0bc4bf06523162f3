/*
 * Navigates between related IFObjects through generic methods, each constrained to reference types
 * implementing IFObject.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Provides navigation to related objects.
    /// </summary>
    public interface IRelatedFObjects
    {
        /// <summary>
        /// deep defaults to false when the argument is left out.
        /// </summary>
        IEnumerable<T> GetAggregatedElements<T>(bool deep = false) where T : class, IFObject;

        T GetAggregatingElement<T>() where T : class, IFObject;

        IEnumerable<T> GetChildren<T>() where T : class, IFObject;

        T GetParent<T>() where T : class, IFObject;
    }
}
