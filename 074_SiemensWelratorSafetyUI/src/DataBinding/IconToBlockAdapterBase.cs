using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
	// Baseclass for different adapters different related the object model
	internal class IconToBlockAdapterBase : IPropertyAdapter, IServiceProvider, IDisposable
    {
		private IPropertyAdapter m_RelatedBlockAdapter;
		protected object GetRelaitedAdapter
		{
			get { return m_RelatedBlockAdapter; }
		}

		private IPropertyAdapter m_BaseIconAdapter;

		protected Size IconSize { get; }
		protected IIconService GetIconService { get; }

		/// <summary>
		/// ctor for the IconToBlockAdapterBase
		/// <param name="relatedBlockAdapter">PropertyAdapter of the Block, normally a
		/// PropertyAdapter of the RelatedObject, which could be a list</param>
		/// <param name="name">name of the icon property to access</param>
		/// <param name="iconService">the IconService</param>
		/// <param name="iconSize">Size of the Bitmap</param>
		/// </summary>
		internal IconToBlockAdapterBase(IPropertyAdapter relatedBlockAdapter, string name, IIconService iconService, Size iconSize)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException(nameof(name));
			}

			PropertyName = name;
			m_RelatedBlockAdapter = relatedBlockAdapter ?? throw new ArgumentNullException(nameof(relatedBlockAdapter));
			GetIconService = iconService ?? throw new ArgumentNullException(nameof(iconService));
			IconSize = iconSize;
			m_RelatedBlockAdapter.PropertyChanged += RelatedBlockAdapterChanged;
		}

		/// <summary>
		/// event PropertyChanged, must be forwarded all events
		/// </summary>
		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

		/// <summary>
		/// should listen to the events of the block to get a new value for _baseIconAdapter
		/// </summary>
		private void RelatedBlockAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			// The icon adapter is looked up again from the current block each time, so a newly
			// related block replaces the old icon adapter before listeners are told.
			m_BaseIconAdapter = GetBlockIconAdapter(GetCurrentBlockFromRelaitedAdapter());

			if (PropertyChanged != null)
			{
				// Reason All is sent because browsability, value, type and owner can all change
				// together when the icon adapter is replaced or becomes null.
				var ev = new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, false);
				PropertyChanged(this, ev);
			}
		}

		#region IPropertyAdapter members

		/// <summary>
		/// should be false, if there is no icon
		/// </summary>
		public virtual bool Browsable
		{
			// False until an icon adapter has been resolved, either on the first subscribe or on a
			// change of the related block.
			get { return m_BaseIconAdapter != null; }
		}

		/// <summary>
		/// return always true
		/// </summary>
		bool IPropertyAdapter.Enable
		{
			get { return true; }
		}

		/// <summary>
		/// get/set set attaches/detaches the EventHandler.
		/// </summary>
		event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
		{
			add
			{
				PropertyChanged += value;
				// Resolving the icon adapter on subscribe means a listener sees the current
				// block's icon right away, without waiting for the related adapter to change
				// first.
				m_BaseIconAdapter = GetBlockIconAdapter(GetCurrentBlockFromRelaitedAdapter());
			}
			remove { PropertyChanged -= value; }
		}

		/// <summary>
		/// The name of the property relative to its <see cref="PropertyOwner"/>.
		/// </summary>
		public string PropertyName { get; }

		/// <summary>
		/// The property owner, if the property exist otherwise null
		/// </summary>
		public object PropertyOwner
		{
			get { return m_BaseIconAdapter?.PropertyOwner; }
		}

		/// <summary>
		/// The type of the value associated with this instance
		/// </summary>
		public Type PropertyType
		{
			get { return m_BaseIconAdapter?.PropertyType; }
		}

		/// <summary>
		/// value of the property, if m_BaseIconAdapter == null, the result is also null,
		/// the value should be transformed to Dictionary
		/// </summary>
		public virtual object PropertyValue
		{
			get
			{
				// Stays null when there is no icon adapter or no icon value, so callers get null
				// instead of an empty dictionary.
				Dictionary<PropertyValueKeys, object> iconValue = null;

				if (m_BaseIconAdapter != null)
				{
					object val = m_BaseIconAdapter.PropertyValue;

					if (val != null)
					{
						iconValue = new Dictionary<PropertyValueKeys, object>();

						// from the service get the not selected
						ImageResource imageResource = (ImageResource)val;
                        // The same bitmap fills the small, medium and large entries, so all three
                        // always come out at IconSize, whatever size the key names.
                        Bitmap bmp = imageResource.Bitmap(IconSize);
                        Bitmap bmpGrayScale = GetIconService.GrayScale(imageResource).Bitmap(IconSize);

                        // classic icon
                        iconValue.Add(PropertyValueKeys.IconSmall, bmp);
						iconValue.Add(PropertyValueKeys.IconLarge, bmp);
                        iconValue.Add(PropertyValueKeys.IconMedium, bmp);
                        iconValue.Add(PropertyValueKeys.IconReadOnly, bmpGrayScale);
					}
				}

				return iconValue;
			}
			set
			{
			}
		}

		/// <summary>
		/// Always false.
		/// </summary>
		public bool ReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Does nothing
		/// </summary>
		/// <param name="value"></param>
		public void SetValueWithoutCommand(object value)
		{
		}

		/// <summary>
		/// The type converter of the <see cref="PropertyValue"/>
		/// </summary>
		public TypeConverter TypeConverter
		{
			get { return m_BaseIconAdapter?.TypeConverter; }
		}

		/// <summary>
		/// The type editor of the <see cref="PropertyValue"/>
		/// </summary>
		object IPropertyAdapter.TypeEditor
		{
			get { return m_BaseIconAdapter?.TypeEditor; }
		}

		#endregion

		#region IServiceProvider

		/// <summary>
		/// Object by call the service to get the service for BaseIconAdapter
		/// </summary>
		/// <param name="serviceType">Type of the service</param>
		/// <returns>Service Object</returns>
		public object GetService(Type serviceType)
		{
			// A null icon adapter gives null; an icon adapter that is not an IServiceProvider
			// throws InvalidCastException.
			return ((IServiceProvider)m_BaseIconAdapter)?.GetService(serviceType);
		}

		#endregion

		/// <summary>
		/// virtual method: get the current block from the related adapter
		/// </summary>
		/// <returns>the first element of a list, the value itself, or null</returns>
		public virtual ICoreObject GetCurrentBlockFromRelaitedAdapter()
        {
			object val = m_RelatedBlockAdapter.PropertyValue;
			if (val != null)
			{
				// For a list, only the first element counts; an empty list falls through to the
				// cast below, which yields null because a list is not taken as an ICoreObject
				// here.
				if (val is System.Collections.IList list)
				{
					if (list.Count > 0)
					{
						return list[0] as ICoreObject;
					}
				}
				return val as ICoreObject;
			}
			return null;
        }

		protected virtual void ToDispose()
        {
        }

		/// <summary>
		/// dispose this object
		/// </summary>
		public void Dispose()
		{
			// The derived cleanup runs first, while the related and icon adapters are still set.
			ToDispose();

			if (m_RelatedBlockAdapter != null)
			{
				// Unhooking from the related adapter stops it from holding this object alive and
				// stops further events after disposal.
				m_RelatedBlockAdapter.PropertyChanged -= RelatedBlockAdapterChanged;
				m_RelatedBlockAdapter = null;
			}

			m_BaseIconAdapter = null;
		}

		protected void FireBrowsableEvent()
		{
			// Derived classes call this to report a visibility change alone, without asking
			// listeners to reload everything.
			PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.Browsable, true, false));
		}

		private IPropertyAdapter GetBlockIconAdapter(ICoreObject blockCore)
		{
			if (blockCore is IServiceProvider provider)
			{
				// Null is returned when the block offers no IPropertyContainer; the result of the
				// "FinalIcon" lookup is passed on unchanged.
				return provider.GetService(typeof(IPropertyContainer)) is IPropertyContainer properties ? properties["FinalIcon"] : null;
			}
			return null;
		}
	}
}
