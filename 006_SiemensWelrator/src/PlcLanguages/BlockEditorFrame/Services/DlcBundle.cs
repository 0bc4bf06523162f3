using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <summary>
    /// Bundles a service of the block editor frame with the DLC that provides it: the service type and
    /// how the bundle is made (see NameProvider, TopCommandService, UndoStateService).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DlcBundle : Attribute
    {
        /// <summary>How the bundled service is offered.</summary>
        public enum Behavior
        {
            /// <summary>The service is the given type's own.</summary>
            DerivedFromType,

            /// <summary>The service is exported under the given type.</summary>
            Exported
        }

        public DlcBundle(Type serviceType, Behavior behavior)
        {
            ServiceType = serviceType;
            BundleBehavior = behavior;
        }

        public Type ServiceType { get; }

        public Behavior BundleBehavior { get; }
    }
}
