using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    ///     Describes an opened block as an instance of a library block.
    /// </summary>
    /// <remarks>
    ///     No parameters.
    /// </remarks>
    public sealed class InstanceOfLibraryTypeOpenModeDescriptor : MessageIdBasedOpenModeDescriptor
    {
        /// <summary>
        /// Fixed service and message ids with no arguments, so all instances compare equal when
        /// their argument arrays compare equal.
        /// </summary>
        public InstanceOfLibraryTypeOpenModeDescriptor(): base("FeedbackBlocklogic", "BL_BLOCK_READONLY_INSTANCE_OF_LIBRARY_TYPE")
        {
        }

        /// <summary>
        /// Override selects the handler overload for this exact type.
        /// </summary>
        public override T HandleWith<T>(IOpenModeDescriptorHandler<T> handler)
        {
            if (ReferenceEquals(handler, null))
            {
                throw new ArgumentNullException("handler");
            }

            return handler.Handle(this);
        }
    }
}
