using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    public static class OpenModeExtensions
    {
        /// <summary>
        ///     Version of visitor pattern for accessing <see cref="OpenModeDescriptor"/>.
        /// </summary>
        /// <param name="openMode">
        ///     <see cref="IOpenMode"/> with <see cref="OpenModeDescriptor"/> to be visited.
        /// </param>
        /// <param name="handler">
        ///     Handler for specific <see cref="OpenModeDescriptor"/>.
        /// </param>
        /// <returns>
        ///     Result defined by <see cref="IOpenModeDescriptorHandler{T}"/> implementation.
        /// </returns>
        public static T HandleDescriptorWith<T>(this IOpenMode openMode, IOpenModeDescriptorHandler<T> handler)
        {
            if (ReferenceEquals(openMode, null))
            {
                throw new ArgumentNullException("openMode");
            }

            if (ReferenceEquals(handler, null))
            {
                throw new ArgumentNullException("handler");
            }

            // Dispatches through the descriptor's own override, so the handler receives the most
            // specific descriptor type.
            return openMode.Descriptor.HandleWith(handler);
        }
    }
}
