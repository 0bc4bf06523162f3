using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    ///     Describes the reason for opening an editor with a given <see cref="OpenMode"/>.
    /// </summary>
    public abstract class OpenModeDescriptor
    {
        /// <summary>
        /// Subclasses must define value equality, because OpenModeBase compares descriptors with
        /// Equals.
        /// </summary>
        public abstract override int GetHashCode();
        public abstract override bool Equals(object obj);

        /// <summary>
        ///     Version of visitor pattern for <see cref="OpenModeDescriptor"/>.
        /// </summary>
        /// <param name="handler">
        ///     Handler for specific <see cref="OpenModeDescriptor"/>.
        /// </param>
        /// <returns>
        ///     Result defined by <see cref="IOpenModeDescriptorHandler{T}"/> implementation.
        /// </returns>
        public virtual T HandleWith<T>(IOpenModeDescriptorHandler<T> handler)
        {
            if (ReferenceEquals(handler, null))
            {
                throw new ArgumentNullException("handler");
            }

            return handler.Handle(this);
        }
    }
}
