/*
 * Supplies two read-only display properties, Icon and ShortName, for a proxy through
 * IPropertyContainerExtender, building each lazily from the proxy DOL. The icon comes from the
 * property extender of the language service registered for the proxy's block, merged with a DB or
 * FB overlay. The short name is the member's name, read live. It raises change notifications when
 * the multi-instance service reports a rename of the same core object. Dispose releases the icon
 * value and drops both adapters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using Siemens.Welrator.Tech.MultiInstanceSupport.UIL;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
	using Icon = System.Drawing.Icon;

	internal class TOProxyUIL : ITOProxyUIL, IPropertyContainerExtender, IDisposable
	{
		#region Members

		private ITOProxyDOL m_TOProxyDOL;

		private SimplePropertyAdapter m_IconPropertyAdapter;
		private ShortNamePropertyAdapterT m_ShortNamePropertyAdapter;

		#endregion

		#region Properties

		private ITOProxyDOL TOProxyDOL { get { return m_TOProxyDOL;  } }

		#endregion

		#region IPropertyContainerExtender Members

		/// <summary>
		/// Only "Icon" and "ShortName" resolve, compared case-sensitively, and any other name gives
		/// null. Icon can also be null when no icon could be built.
		/// </summary>
		IPropertyAdapter IPropertyContainerExtender.this[string name]
		{
			get
			{
				if (name == "Icon")
				{
					return IconPropertyAdapter;
				}
				else if (name == "ShortName")
				{
					return ShortNamePropertyAdapter;
				}
				return null;
			}
		}
		/// <summary>
		/// Lists the same two names the indexer accepts, so the two must be kept in step.
		/// </summary>
		IList<string> IPropertyContainerExtender.Properties { get { return new string[] { "Icon", "ShortName" }; } }

		/// <summary>
		/// Both accessors discard the handler, so ObjectChanged subscribers are never notified.
		/// </summary>
		event EventHandler IPropertyContainerExtender.ObjectChanged { add { } remove { } }

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposes the icon value only if it implements IDisposable, then clears both adapters. A
		/// later property read rebuilds them.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (m_IconPropertyAdapter != null)
			{
				var disposable = m_IconPropertyAdapter.PropertyValue as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}

				m_IconPropertyAdapter = null;
			}

			m_ShortNamePropertyAdapter = null;
		}

		#endregion

		#region Constructor

		public TOProxyUIL(ITOProxyDOL toProxyDOL)
		{
			m_TOProxyDOL = toProxyDOL;
		}

		#endregion

		#region Event-/Output-Port-Adapter

		private IPropertyAdapter IconPropertyAdapter
		{
			get
			{
				if (m_IconPropertyAdapter == null)
				{
					// For a deleted object, null is returned without caching, so a later read
					// tries again. An adapter cached earlier is still returned after deletion.
					if (TOProxyDOL.CoreObject.IsDeleted)
					{
						return null;
					}

					bool serviceFlag;
					// Any null along this chain leaves the field unset, so the whole resolution
					// repeats on the next read.
					var blockLogicLoader = TOProxyDOL.Resolver.Get<PlcLanguages.BlockLogic.ICompilerDescriptionService>(
						ConstantStrings.CompilerDescriptionServiceId);
					// Asks which language service serves IPropertyContainerExtender for a
					// TOProxyBlock wrapping this proxy.
					var serviceIdString = blockLogicLoader
						?.GetLanguageServiceId(new TOProxyBlock(TOProxyDOL, null),
							typeof(IPropertyContainerExtender).FullName, out serviceFlag);

					if (serviceIdString.IsNotNullOrEmpty())
					{
						var originalDOL = TOProxyDOL.Resolver.Get<IDlc>(serviceIdString);
						var iconAdapter = originalDOL?.GetService<IPropertyContainerExtender>()?["Icon"];
						if (iconAdapter != null)
						{
							var iconService = TOProxyDOL.Resolver.Get<Siemens.Automation.CommonServices.IIconService>(ConstantStrings.IconServiceId);
							// Data-block proxies get the DB overlay and every other block type
							// gets the FB overlay. The cast throws InvalidCastException if the
							// block is not an IIECPLObject.
							var defaultIcon = ((PlcLanguages.BlockLogic.IIECPLObject)TOProxyDOL.Block).Blocktype == BlockClass.DataBlock
								? PlcLanguages.MultiInstanceSupport.Resources.ICO_PE_OverlayDB
								: PlcLanguages.MultiInstanceSupport.Resources.ICO_PE_OverlayFB;
							// Without an icon service the adapter is still cached, holding null.
							// SimplePropertyAdapter.PropertyType then throws
							// NullReferenceException, because it calls GetType on the value.
							m_IconPropertyAdapter = new SimplePropertyAdapter("Icon", iconService?.Merge(iconAdapter?.PropertyValue as ImageResource, new ImageResource(defaultIcon)));
						}
					}
				}
				return m_IconPropertyAdapter;
			}
		}

		/// <summary>
		/// Created once and kept until Dispose; because the name is read live, it needs no refresh.
		/// </summary>
		private ShortNamePropertyAdapterT ShortNamePropertyAdapter
		{
			get
			{
				if (m_ShortNamePropertyAdapter == null)
				{
					m_ShortNamePropertyAdapter = new ShortNamePropertyAdapterT(this.TOProxyDOL);
				}
				return m_ShortNamePropertyAdapter;
			}
		}

		/// <summary>
		/// Holds a fixed value and is read-only. SetValueWithoutCommand and PropertyOwner throw
		/// NotImplementedException.
		/// </summary>
		private class SimplePropertyAdapter : IPropertyAdapter, IServiceProvider
		{
			public SimplePropertyAdapter(string name, object value)
			{
				PropertyName = name;
				PropertyValue = value;
			}

			public string PropertyName { get; }
			public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
			public object PropertyValue { get; set; }
			public Type PropertyType { get { return PropertyValue.GetType(); } }

			object IServiceProvider.GetService(Type serviceType)
			{
				return null;
			}

			void IPropertyAdapter.SetValueWithoutCommand(object value)
			{
				throw new NotImplementedException();
			}

			TypeConverter IPropertyAdapter.TypeConverter {get { return null; }}
			object IPropertyAdapter.TypeEditor {get { return null; }}
			public bool ReadOnly { get { return true; } }
			bool IPropertyAdapter.Browsable { get { return true; } }
			bool IPropertyAdapter.Enable { get { return true; } }
			public object PropertyOwner { get { throw new NotImplementedException(); } }
		}
		/// <summary>
		/// The value is read from the member on each access and is null when the DOL or the member
		/// is null. Writes are ignored.
		/// </summary>
		private class ShortNamePropertyAdapterT : IPropertyAdapter, IServiceProvider
		{
			private ITOProxyDOL TOProxyDOL;
			public ShortNamePropertyAdapterT(ITOProxyDOL toProxyDol)
			{
				this.TOProxyDOL = toProxyDol;
			}

			public string PropertyName { get { return "ShortName"; } }
			public object PropertyValue
			{
				get
				{
					return TOProxyDOL?.Member?.Name;
				}
				set {}
			}
			/// <summary>
			/// A null value gives a null type instead of throwing.
			/// </summary>
			public Type PropertyType { get { return PropertyValue?.GetType();  } }

			object IServiceProvider.GetService(Type serviceType)
			{
				return null;
			}

			void IPropertyAdapter.SetValueWithoutCommand(object value)
			{
				throw new NotImplementedException();
			}

			TypeConverter IPropertyAdapter.TypeConverter { get { return null; } }
			object IPropertyAdapter.TypeEditor { get { return null; } }
			public bool ReadOnly { get { return true; } }
			bool IPropertyAdapter.Browsable { get { return true; } }
			bool IPropertyAdapter.Enable { get { return true; } }
			public object PropertyOwner { get { throw new NotImplementedException(); } }
			private event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
			/// <summary>
			/// Subscribes to the service's rename event only while at least one handler is
			/// attached, and unsubscribes when the last one is removed. This way the service keeps
			/// no reference to an adapter nobody listens to.
			/// </summary>
			event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
			{
				add
				{
					if (PropertyChanged == null )
					{
						InterfaceEditorChanges.TOProxyNameChanged += OnTOProxyNameChanged;
					}
					PropertyChanged += value;
				}
				remove
				{
					PropertyChanged -= value;
					if (PropertyChanged == null )
					{
						InterfaceEditorChanges.TOProxyNameChanged -= OnTOProxyNameChanged;
					}
				}
			}

			private void OnTOProxyNameChanged(object sender, TOProxyNameChangedEventArgs e)
			{
				// Matches the core objects by reference, then raises a property-level change with
				// both flags false.
				if (e.TOProxyDOL.CoreObject == this.TOProxyDOL.CoreObject)
				{
					PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.Property, false, false));
				}
			}

			/// <summary>
			/// Looked up again on every access, so subscribing and unsubscribing each resolve the
			/// service separately.
			/// </summary>
			private IInterfaceEditorChanges InterfaceEditorChanges
			{
				get
				{
					return this.TOProxyDOL.Resolver.Get<IInterfaceEditorChanges>(ConstantStrings.MultiInstanceServiceId);
				}
			}
		}
		#endregion
	}
}
