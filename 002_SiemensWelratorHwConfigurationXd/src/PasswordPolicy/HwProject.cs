/*
 * Wraps the project's root configuration object: attribute reads and writes pass through to it,
 * and its ObjectChanged events are routed to at most one callback per attribute name. Register and
 * UnRegister are reached only through the IHwProjectNotificationService interface, which
 * NotificationService returns as this same object.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// The hardware configuration's part of a project: the attributes of the project's root object, and the
    /// callbacks registered for changes of them (one per attribute name).
    /// </summary>
    internal class HwProject : IHwProject, IHwProjectNotificationService
    {
        private readonly IConfigBase m_Project;
        private readonly Dictionary<string, Action> m_Callbacks = new Dictionary<string, Action>(StringComparer.Ordinal);

        internal HwProject(IConfigBase project)
        {
            m_Project = project ?? throw new ArgumentNullException(nameof(project));
            m_Project.Events.ObjectChanged += OnObjectChanged;
        }

        public IAttributeAccess AttributeAccess => m_Project.AttributeAccess;

        public IHwProjectNotificationService NotificationService => this;

        void IHwProjectNotificationService.Register(string attributeName, Action onAttributeChanged)
        {
            // Indexer assignment replaces any earlier callback for the same name, so registering
            // "X" twice keeps only the second.
            m_Callbacks[attributeName] = onAttributeChanged;
        }

        void IHwProjectNotificationService.UnRegister(string attributeName)
        {
            // Removing a name never registered does nothing.
            m_Callbacks.Remove(attributeName);
        }

        private void OnObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            // Events with no attribute name, or with a name that has no callback, are ignored.
            if (e.Attribute != null && m_Callbacks.TryGetValue(e.Attribute, out Action onAttributeChanged))
            {
                onAttributeChanged();
            }
        }
    }
}
