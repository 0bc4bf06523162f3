namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    /// Handles the kind of an OpenModeDescriptor instance.
    /// </summary>
    public interface IOpenModeDescriptorHandler<out T>
    {
        /// <summary>
        /// Handles a base descriptor instance.
        /// </summary>
        T Handle(OpenModeDescriptor descriptor);

        /// <summary>
        /// Handles a message based descriptor instance.
        /// </summary>
        T Handle(MessageBasedOpenModeDescriptor descriptor);

        /// <summary>
        /// Handles a message id based descriptor instance.
        /// </summary>
        T Handle(MessageIdBasedOpenModeDescriptor descriptor);

        /// <summary>
        /// Handles an instance of library type open mode descriptor
        /// </summary>
        T Handle(InstanceOfLibraryTypeOpenModeDescriptor descriptor);
    }
}
