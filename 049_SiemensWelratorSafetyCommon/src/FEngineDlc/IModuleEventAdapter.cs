using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    /// <summary>
    /// Is used to provide events of changes for ifmodules and ifmodule children.
    /// Needed as we need ObjectBindings for module changes and no explicit property change notifications.
    /// </summary>
    internal interface IModuleEventAdapter
    {
        /// <summary>
        /// Event that is raise when a module child property has been changed or a new module has been registered.
        /// </summary>
        event ModuleInfoChangedEventHandler ModuleInfoChanged;
        
        /// <summary>
        /// Registers a module model lifecycle instance to create module model and existing channel model for the event adapter instance.
        /// </summary>
        void Register(IModuleModelLifecycle moduleModelLifecycle);

        /// <summary>
        /// Registers a module model to create final default values
        /// </summary>
        void Register(IFModule fModule);

        /// <summary>
        /// Unregisters a module model lifecycle instance to delete the module model and existing channel model for the event adapter instance.
        /// </summary>
        void UnRegister(IModuleModelLifecycle moduleModelLifecycle);

        /// <summary>
        /// Unregisters a module model to delete final default values
        /// </summary>
        void UnRegister(IFModule fModule);
    }
}
