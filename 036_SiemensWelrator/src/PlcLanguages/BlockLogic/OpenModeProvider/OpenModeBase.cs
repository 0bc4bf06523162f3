using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    ///     Extensions of this class are descriptors that allow to describe the possible <see cref="OpenMode"/>
    ///     and the reason for them.
    /// </summary>
    public abstract class OpenModeBase : IOpenMode, IEquatable<IOpenMode>
    {
        private readonly OpenMode m_State;
        private readonly OpenModeDescriptor m_Descriptor;

        /// <param name="state">
        ///     <see cref="OpenMode"/> of <see cref="OpenModeBase"/> to be created.
        /// </param>
        /// <param name="descriptor">
        ///     <see cref="OpenModeDescriptor"/> describing reason for given <paramref name="state"/>.
        ///     Must not be <c>null</c>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     Thrown if given <paramref name="descriptor"/> is <c>null</c>.
        /// </exception>
        protected OpenModeBase(OpenMode state, OpenModeDescriptor descriptor)
        {
            // A descriptor is required so that Equals and visitor handling can always use it.
            if (ReferenceEquals(descriptor, null))
            {
                throw new ArgumentNullException("descriptor");
            }

            m_State = state;
            m_Descriptor = descriptor;
        }

        /// <summary>
        /// State and Descriptor are reachable only through IOpenMode.
        /// </summary>
        OpenMode IOpenMode.State
        {
            get { return m_State; }
        }

        OpenModeDescriptor IOpenMode.Descriptor
        {
            get { return m_Descriptor; }
        }

        public bool Equals(IOpenMode other)
        {
            // Equal when state and descriptor both match, even across different IOpenMode
            // implementations; Object.Equals and GetHashCode are not overridden.
            return !ReferenceEquals(other, null) && other.State.Equals(m_State) && other.Descriptor.Equals(m_Descriptor);
        }
    }
}
