// Stands in for the host framework's Siemens.Automation.UI.Controls class GraphicsContainerFacade: binds a graphics
// container to a property adapter. The container shows the adapter's value: an image as it is, or of a value with
// several images (keyed by PropertyValueKeys) the read-only one when the adapter is read-only or disabled, else the
// large one (or medium, or small); it shows it anew when the adapter tells of a change.
using System;
using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public class GraphicsContainerFacade : IDisposable
    {
        private readonly GraphicsContainer m_Container;
        private IPropertyAdapter m_Adapter;

        public GraphicsContainerFacade()
        {
        }

        public GraphicsContainerFacade(GraphicsContainer container)
        {
            m_Container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public IPropertyAdapter Adapter
        {
            get { return m_Adapter; }
            set
            {
                if (m_Adapter != null)
                {
                    m_Adapter.PropertyChanged -= OnAdapterPropertyChanged;
                }

                m_Adapter = value;
                if (m_Adapter != null)
                {
                    m_Adapter.PropertyChanged += OnAdapterPropertyChanged;
                }

                ShowAdapterValue();
            }
        }

        public void Dispose()
        {
            Adapter = null;
        }

        private void OnAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            ShowAdapterValue();
        }

        private void ShowAdapterValue()
        {
            if (m_Container == null)
            {
                return;
            }

            object value = m_Adapter?.PropertyValue;
            if (value is IDictionary<PropertyValueKeys, object> images)
            {
                bool readOnly = m_Adapter.ReadOnly || !m_Adapter.Enable;
                value = readOnly && images.ContainsKey(PropertyValueKeys.IconReadOnly) ? images[PropertyValueKeys.IconReadOnly]
                    : images.ContainsKey(PropertyValueKeys.IconLarge) ? images[PropertyValueKeys.IconLarge]
                    : images.ContainsKey(PropertyValueKeys.IconMedium) ? images[PropertyValueKeys.IconMedium]
                    : images.ContainsKey(PropertyValueKeys.IconSmall) ? images[PropertyValueKeys.IconSmall]
                    : null;
            }

            Image image = value as Image ?? (value as Icon)?.ToBitmap();
            m_Container.NormalImage = image;
            m_Container.Image = image;
        }
    }
}
