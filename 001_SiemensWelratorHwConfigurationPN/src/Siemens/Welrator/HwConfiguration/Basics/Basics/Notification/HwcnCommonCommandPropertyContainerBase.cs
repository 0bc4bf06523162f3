using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>
    /// A property container of a common-command view for one hardware object (or none): its property adapters and its
    /// rows (containers of their own, each held by an adapter of its name whose value is the container), in the order
    /// added, with its styles. When the view shows it, its dynamic behaviour is activated: the callbacks registered are
    /// called with the hardware object, then each adapter and row is activated; deactivation goes the same way.
    /// </summary>
    public abstract class HwcnCommonCommandPropertyContainerBase : IHwcnCommonCommandPropertyContainer
    {
        private readonly Dictionary<string, IPropertyAdapter> m_Adapters = new Dictionary<string, IPropertyAdapter>(StringComparer.Ordinal);
        private readonly List<string> m_Names = new List<string>();
        private readonly List<Action<ICoreObject>> m_ActivateCallbacks = new List<Action<ICoreObject>>();
        private readonly List<Action<ICoreObject>> m_DeactivateCallbacks = new List<Action<ICoreObject>>();

        protected HwcnCommonCommandPropertyContainerBase(ICoreObject hardwareObject)
        {
            HardwareObject = hardwareObject;
        }

        /// <summary>The hardware object the container shows.</summary>
        public ICoreObject HardwareObject { get; }

        public HwcnCommonCommandStyles Styles { get; private set; }

        /// <summary>The names of the adapters and rows, in the order added.</summary>
        public IEnumerable<string> PropertyAdapterNames => m_Names;

        /// <summary>Raised when an adapter or row is added or removed.</summary>
        public event EventHandler ObjectChanged;

        /// <summary>Adds the styles to those the container has.</summary>
        public void AddStyle(HwcnCommonCommandStyles styles)
        {
            Styles |= styles;
        }

        /// <summary>The adapter (or row adapter) of the name; null when there is none.</summary>
        public IPropertyAdapter Get(string propertyName)
        {
            return propertyName != null && m_Adapters.TryGetValue(propertyName, out IPropertyAdapter adapter) ? adapter : null;
        }

        public IPropertyAdapter this[string propertyName] => Get(propertyName);

        /// <summary>Adds the adapter under its property name; a name held already is refused.</summary>
        public void AddPropertyAdapter(IPropertyAdapter propertyAdapter)
        {
            if (propertyAdapter == null)
            {
                throw new ArgumentNullException(nameof(propertyAdapter));
            }
            Add(propertyAdapter.PropertyName, propertyAdapter);
        }

        /// <summary>Adds a row given as the interface; it must be a container of this kind.</summary>
        public void AddPropertyContainer(IHwcnCommonCommandPropertyContainer propertyContainer, string propertyName, ICoreObject hardwareObject)
        {
            AddPropertyContainer(propertyContainer as HwcnCommonCommandPropertyContainerBase
                ?? throw new ArgumentException("The row is no common-command property container.", nameof(propertyContainer)), propertyName, hardwareObject);
        }

        /// <summary>Adds a row: the container, held by an adapter of the name for the hardware object of the row.</summary>
        public void AddPropertyContainer(HwcnCommonCommandPropertyContainerBase propertyContainer, string propertyName, ICoreObject hardwareObject)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException(nameof(propertyContainer));
            }
            Add(propertyName, new ContainerAdapter(this, hardwareObject, propertyName, propertyContainer));
        }

        public bool RemovePropertyAdapter(string propertyName)
        {
            if (propertyName == null || !m_Adapters.Remove(propertyName))
            {
                return false;
            }
            m_Names.Remove(propertyName);
            ObjectChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Called with the hardware object when the container's dynamic behaviour is activated.</summary>
        public void AddActivateDynamicBehaviourCallback(Action<ICoreObject> callback)
        {
            if (callback != null)
            {
                m_ActivateCallbacks.Add(callback);
            }
        }

        public void AddDeactivateDynamicBehaviourCallback(Action<ICoreObject> callback)
        {
            if (callback != null)
            {
                m_DeactivateCallbacks.Add(callback);
            }
        }

        /// <summary>The view shows the container: it (then each adapter and row) starts to follow its object's changes.</summary>
        public void ActivateDynamicBehaviour()
        {
            foreach (Action<ICoreObject> callback in m_ActivateCallbacks)
            {
                callback(HardwareObject);
            }
            foreach (string name in m_Names.ToArray())
            {
                IPropertyAdapter adapter = Get(name);
                (adapter as HwcnCommonCommandPropertyAdapterBase)?.ActivateDynamicBehaviour();
                ((adapter as ContainerAdapter)?.PropertyValue as HwcnCommonCommandPropertyContainerBase)?.ActivateDynamicBehaviour();
            }
        }

        /// <summary>The view no longer shows the container: it (then each adapter and row) stops following its object's changes.</summary>
        public void DeactivateDynamicBehaviour()
        {
            foreach (Action<ICoreObject> callback in m_DeactivateCallbacks)
            {
                callback(HardwareObject);
            }
            foreach (string name in m_Names.ToArray())
            {
                IPropertyAdapter adapter = Get(name);
                (adapter as HwcnCommonCommandPropertyAdapterBase)?.DeactivateDynamicBehaviour();
                ((adapter as ContainerAdapter)?.PropertyValue as HwcnCommonCommandPropertyContainerBase)?.DeactivateDynamicBehaviour();
            }
        }

        private void Add(string propertyName, IPropertyAdapter adapter)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }
            if (m_Adapters.ContainsKey(propertyName))
            {
                throw new ArgumentException("The container holds " + propertyName + " already.", nameof(propertyName));
            }
            m_Adapters.Add(propertyName, adapter);
            m_Names.Add(propertyName);
            ObjectChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The adapter that holds a row: its value is the row's container.</summary>
        private sealed class ContainerAdapter : PropertyAdapterBase
        {
            public ContainerAdapter(object owner, ICoreObject hardwareObject, string propertyName, HwcnCommonCommandPropertyContainerBase container)
                : base(owner, hardwareObject)
            {
                PropertyName = propertyName;
                PropertyType = container.GetType();
                PropertyValue = container;
                ReadOnly = true;
            }
        }
    }
}
