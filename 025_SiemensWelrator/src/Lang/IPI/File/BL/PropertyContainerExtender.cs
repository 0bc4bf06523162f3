/*
 * Forwards property access and change subscriptions of an IPI file object to the
 * IPropertyContainer its core object offers as a service, looked up again on every use. Without
 * such a container, subscribing does nothing, the list is empty and lookups give null.
 */
namespace Siemens.Welrator.Lang.IPI.File.BL
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Gives an IPI file object the properties of its core object: those of the property container
    /// the core object offers (none where it offers none).
    /// </summary>
    internal sealed class PropertyContainerExtender : IPropertyContainerExtender
    {
        private readonly ICoreObject m_CoreObject;

        public PropertyContainerExtender(ICoreObject coreObject)
        {
            // A null core object fails here, so the later members use it without a check.
            m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
        }

        private IPropertyContainer CorePropertyContainer => (m_CoreObject as IServiceProvider)?.GetService(typeof(IPropertyContainer)) as IPropertyContainer;

        public event EventHandler ObjectChanged
        {
            add
            {
                IPropertyContainer container = CorePropertyContainer;
                if (container != null)
                {
                    container.ObjectChanged += value;
                }
            }
            remove
            {
                IPropertyContainer container = CorePropertyContainer;
                if (container != null)
                {
                    container.ObjectChanged -= value;
                }
            }
        }

        /// <summary>
        /// With no container a fresh empty list is returned each time, so adding to it changes
        /// nothing.
        /// </summary>
        public IList<string> Properties => CorePropertyContainer?.Properties ?? new List<string>();

        public IPropertyAdapter this[string name]
        {
            get
            {
                // A null name throws even when there is no container to ask.
                if (name == null)
                {
                    throw new ArgumentNullException(nameof(name));
                }
                return CorePropertyContainer?[name];
            }
        }
    }
}
