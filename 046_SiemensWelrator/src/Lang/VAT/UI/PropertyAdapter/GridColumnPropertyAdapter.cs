/*
 * Exposes one cell of an auto-completion row as a writable property whose value is held in memory,
 * and supplies tooltip data for that cell. Every assignment raises PropertyChanged, even when the
 * value is unchanged, and SetValueWithoutCommand goes through the same path. GetService returns
 * the adapter itself for the property-adapter and tooltip interfaces, and null for any other type.
 */
using System;
using System.IO;
using System.ComponentModel;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.OnlineTreeService;

namespace Siemens.Welrator.Lang.VAT.UI.PropertyAdapter
{
    /// <summary>
    /// Adapts grid columns to IPropertyAdapter.
    /// </summary>
    internal class GridColumnPropertyAdapter : IPropertyAdapter, IToolTipServiceProvider
    {
        private readonly MultiLanguageString m_TooltipText;

        private object m_Value;

        /// <summary>
        /// A null or empty property name is rejected; the tooltip text may be null.
        /// </summary>
        internal GridColumnPropertyAdapter(string propertyName, MultiLanguageString tooltipText = null)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException($"'{nameof(propertyName)}' cannot be null or empty.", nameof(propertyName));
            }

            this.PropertyName = propertyName;
            this.m_TooltipText = tooltipText;
        }

        public bool Browsable => true;

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
        public bool Enable => true;

        public string PropertyName { get; }

        /// <summary>
        /// The owner reported is the property name string itself.
        /// </summary>
        public object PropertyOwner => PropertyName;

        /// <summary>
        /// Property type is string.
        /// </summary>
        public Type PropertyType => typeof(string);

        public object PropertyValue
        {
            get => m_Value;
            set
            {
                // The value is stored as given, with no conversion to the reported string type.
                m_Value = value;
                OnPropertyChanged(new PropertyAdapterUpdateEventArgs());
            }
        }
        public bool ReadOnly => false;

        public void SetValueWithoutCommand(object value)
        {
            this.PropertyValue = value;
        }

        public TypeConverter TypeConverter => null;

        public object TypeEditor => null;

        #region IGetService

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter) ||
                serviceType == typeof(IToolTipServiceProvider))
                return this;

            return null;
        }

        #endregion IGetService

        #region IToolTipServiceProvider

        MultiLanguageString IToolTipServiceProvider.MultiLanguageToolTipText { get { return m_TooltipText; } }

        MultiLanguageString IToolTipServiceProvider.MultiLanguageCascadedInfo { get { return string.Empty; } }

        /// <summary>
        /// A new empty dictionary is returned on each read, so there are no images to show.
        /// </summary>
        Dictionary<string, Stream> IToolTipServiceProvider.ImageStreams { get { return new Dictionary<string, Stream>(); } }

        int IToolTipServiceProvider.ToolTipWidth => 20;

        ToolTipStyle IToolTipServiceProvider.Style => ToolTipStyle.Default;

        #endregion IToolTipServiceProvider

        protected virtual void OnPropertyChanged(PropertyAdapterUpdateEventArgs e)
        {
            this.PropertyChanged?.Invoke(this, e);
        }
    }
}
