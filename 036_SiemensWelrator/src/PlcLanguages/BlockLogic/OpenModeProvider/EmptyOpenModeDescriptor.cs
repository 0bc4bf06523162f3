/*
 * Open-mode descriptor that carries no information; every instance equals every other one.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    ///     Does not give any additional information at all.
    /// </summary>
    public sealed class EmptyOpenModeDescriptor : OpenModeDescriptor
    {
        public override T HandleWith<T>(IOpenModeDescriptorHandler<T> handler)
        {
            if (ReferenceEquals(handler, null))
            {
                throw new ArgumentNullException("handler");
            }

            return handler.Handle(this);
        }

        public override int GetHashCode()
        {
            // The hash comes from the type alone, so all instances share it, as Equals needs.
            return typeof(EmptyOpenModeDescriptor).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any EmptyOpenModeDescriptor counts as equal, including a subclass of it.
            return obj is EmptyOpenModeDescriptor;
        }
    }
}
