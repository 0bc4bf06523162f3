using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The static class <see cref="SupplementExtensions"/> provides extension
    /// methods for supplements, e.g., for <see cref="IFCpu"/>.
    /// </summary>
    internal static class SupplementExtensions
    {
        /// <summary>
        /// Gets the client supplement.
        /// </summary>
        /// <param name="fCpu">The f cpu.</param>
        /// <returns>
        /// The client supplement.
        /// </returns>
        public static FCpuOpcSupplement GetClientSupplement(this IFCpu fCpu)
        {
            // The factory runs only when no supplement is attached yet, so every caller for the
            // same F-CPU gets one shared instance.
            return WeakSupplement<IFCpu, FCpuOpcSupplement>.Get(fCpu, x => new FCpuOpcSupplement(x));
        }

        public static PlainTreeOpcSupplement GetClientSupplement(this IPlainTree plainTree)
        {
            // Same pattern per plain tree, which keeps the consumer cache in
            // PlainTreeOpcSupplement alive and shared.
            return WeakSupplement<IPlainTree, PlainTreeOpcSupplement>.Get(plainTree, x => new PlainTreeOpcSupplement(x));
        }
    }
}
