using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// The property adapters of a row of the tag window, by property name, and the row they belong
    /// to.
    /// </summary>
    internal class TagPropertyContainer : IPropertyContainer
    {
        private readonly Dictionary<string, IPropertyAdapter> m_PropertyAdapters = new Dictionary<string, IPropertyAdapter>();

        private readonly List<string> m_Properties = new List<string>();

        public event EventHandler ObjectChanged;

        /// <summary>
        /// Raised when the value of the name, comment or tag table adapter changes (an edit in the grid), with what the
        /// tag view is to do.
        /// </summary>
        internal event GridViewData.ViewDataChanged OnTagAttributeChanged;

        /// <summary>The row the container belongs to.</summary>
        internal object ContainerOwner { get; set; }

        public IList<string> Properties
        {
            get { return m_Properties; }
        }

        public IPropertyAdapter this[string name]
        {
            get
            {
                IPropertyAdapter adapter;
                return name != null && m_PropertyAdapters.TryGetValue(name, out adapter) ? adapter : null;
            }
        }

        /// <summary>Adds the adapter under its property name (a later one of the same name replaces it).</summary>
        internal void AddPropertyAdapter(IPropertyAdapter propertyAdapter)
        {
            if (!m_PropertyAdapters.ContainsKey(propertyAdapter.PropertyName))
            {
                m_Properties.Add(propertyAdapter.PropertyName);
            }
            m_PropertyAdapters[propertyAdapter.PropertyName] = propertyAdapter;
            propertyAdapter.PropertyChanged += OnPropertyChanged;
            ObjectChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Extends the adapter of the property by another one (e.g. one that makes it read-only).</summary>
        internal void ExtendPropertyAdapter(string propertyName, IPropertyAdapter extendingAdapter)
        {
            if (propertyName == null || !m_PropertyAdapters.ContainsKey(propertyName))
            {
                return;
            }
            IPropertyAdapter adapter = m_PropertyAdapters[propertyName];
            adapter.PropertyChanged -= OnPropertyChanged;
            IPropertyAdapter extendedAdapter = new ExtendedPropertyAdapter(adapter, extendingAdapter);
            m_PropertyAdapters[propertyName] = extendedAdapter;
            extendedAdapter.PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            TagOperation operation;
            switch ((sender as IPropertyAdapter)?.PropertyName)
            {
                case IoChannelConstants.IoChannelName:
                    operation = TagOperation.UpdateName;
                    break;
                case "Comment":
                    operation = TagOperation.UpdateComment;
                    break;
                case "TagTable":
                    operation = TagOperation.UpdateTagtable;
                    break;
                default:
                    return;
            }
            OnTagAttributeChanged?.Invoke(this, new TagInfo
            {
                Name = this[IoChannelConstants.IoChannelName]?.PropertyValue as string,
                Address = this[IoChannelConstants.IoChannelAddress]?.PropertyValue as string,
                TagTable = this["TagTable"]?.PropertyValue as string,
                Comment = this["Comment"]?.PropertyValue as string,
                TagOperation = operation,
                Container = this
            });
        }
    }
}
