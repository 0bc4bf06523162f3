/*
 * Supplies property-grid properties for one browsable block-interface member by merging three
 * sources: the member's own property container, a structure-provider container resolved lazily
 * from the member's IStructureItem service, and a read-only icon property. The indexer checks
 * these sources in that order, so the icon adapter and member properties win over
 * structure-provider properties of the same name. The nested IconAdapter keeps two icon caches
 * shared by all instances and fills them once, on the first construction, from the working context
 * passed in; each adapter then picks its icon on first read and keeps it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockInterface.LangTypesV17;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface
{
	/// <summary>
	/// Containers presents property of <see cref="T:Siemens.Welrator.Lang.BlockInterface.Member" />s for property grids. 
	/// Extended by BlockInterface and StructureProvider properties to support different consumer.
	/// </summary>
	internal class BrowsableInterfaceMemberPropertyContainer : IPropertyContainer
	{
		/// <summary>
		/// Exposes the member's icon as a read-only property; setters, change events and the
		/// service provider are no-ops, so a consumer sees only the value computed on first read.
		/// </summary>
		private sealed class IconAdapter : IPropertyAdapter, IServiceProvider
		{
			/// <summary>
			/// Plain icons keyed by icon name; its null state is the signal that both caches still
			/// need filling.
			/// </summary>
			private static PEDictionary<string, ImageResource> s_IconCache;

			/// <summary>
			/// Same keys as s_IconCache, each value being the plain icon merged with the read-only
			/// overlay.
			/// </summary>
			private static PEDictionary<string, ImageResource> s_ReadOnlyIconCache;

			private readonly IBrowsable m_Owner;

			/// <summary>
			/// Computed on first read of PropertyValue and never recomputed, so later changes to
			/// the declaration do not change the shown icon.
			/// </summary>
			private ImageResource m_Icon;

			object IPropertyAdapter.PropertyValue
			{
				get
				{
					if (m_Icon == null)
					{
						SetIcon();
					}
					return m_Icon;
				}
				set { }
			}

			void IPropertyAdapter.SetValueWithoutCommand(object value) { }

			TypeConverter IPropertyAdapter.TypeConverter => null;

			object IPropertyAdapter.TypeEditor => null;

			bool IPropertyAdapter.ReadOnly => true;

			bool IPropertyAdapter.Browsable => true;

			bool IPropertyAdapter.Enable => true;

			public string PropertyName => "FinalIcon";

			object IPropertyAdapter.PropertyOwner => m_Owner;

			Type IPropertyAdapter.PropertyType => typeof(ImageResource);

			event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
			{
				add
				{
				}
				remove { }
			}

			public IconAdapter(IBrowsable owner, IWorkingContext workingContext)
			{
				m_Owner = owner;
				if (s_IconCache == null)
				{
					InitIconCache(workingContext);
				}
			}

			object IServiceProvider.GetService(Type serviceType)
			{
				return null;
			}

			/// <summary>
			/// Priority is failsafe, then DB, then UDT, then plain interface, so a failsafe DB gets
			/// the failsafe icon rather than the DB one. A missing or no longer alive declaration
			/// gets the read-only interface icon without further checks.
			/// </summary>
			private void SetIcon()
			{
				IMember iMember = m_Owner.UnpackToIMember();
				IDeclaration declaration = iMember.GetDeclaration();
				if (declaration == null || !declaration.IsAlive)
				{
					m_Icon = s_ReadOnlyIconCache["ICO_IECPL_ElementInterface"];
					return;
				}
				string name;
				if (declaration.IsFailsafe)
				{
					name = "ICO_IECPL_ElementDB_Failsafe";
				}
				else if (declaration.IsDB)
				{
					name = "ICO_IECPL_ElementDB";
				}
				else if (declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.BlockTypeUDT)
				{
					name = "ICO_IECPL_ElementUDT";
				}
				else
				{
					name = "ICO_IECPL_ElementInterface";
				}
				// The overlay icon is used when the block logic does not support writing or the
				// declaration is read-only.
				m_Icon = (!BlockLogicExtension.IsSupported(declaration.BlockLogicObject, forWrite: true) || declaration.IsReadOnly ? s_ReadOnlyIconCache[name] : s_IconCache[name]);
			}

			/// <summary>
			/// Both dictionaries hold exactly the four names added here; SetIcon only ever asks for
			/// these names, so each lookup finds its key.
			/// </summary>
			private static void InitIconCache(IWorkingContext workingContext)
			{
				IWorkingContextDlcFacade dlcFacade = WorkingContextExtensionFacade.Instance;
				IIconService iIconService = dlcFacade.LoadDlc<IIconService>(workingContext, "Siemens.Automation.CommonServices.IconService");
				s_IconCache = new PEDictionary<string, ImageResource>(4);
				s_ReadOnlyIconCache = new PEDictionary<string, ImageResource>(4);
				ImageResource imageResource = new ImageResource(typeof(Icons), "ICO_PE_Overlay_BlockReadonly");
				CacheIcon("ICO_IECPL_ElementInterface", imageResource, iIconService);
				CacheIcon("ICO_IECPL_ElementDB", imageResource, iIconService);
				CacheIcon("ICO_IECPL_ElementUDT", imageResource, iIconService);
				// The failsafe icon comes from a resource in another assembly, so it uses the
				// overload that takes an assembly and namespace.
				CacheIcon("Siemens.Welrator.Safety.Tia.dll", "Siemens.Welrator.Safety.Tia.FailsafeUserFeedback", "ICO_IECPL_ElementDB_Failsafe", imageResource, iIconService);
			}

			/// <summary>
			/// Adds the same name to both caches, plain in one and overlaid in the other; a
			/// repeated name would make Add throw.
			/// </summary>
			private static void CacheIcon(string name, ImageResource overlay, IIconService iconService)
			{
				ImageResource imageResource = new ImageResource(Assembly.GetExecutingAssembly(), "Siemens.Welrator.Lang.BlockInterface.Resources.DataBinding", name);
				s_IconCache.Add(name, imageResource);
				ImageResource iconResource = iconService.Merge(imageResource, overlay);
				s_ReadOnlyIconCache.Add(name, iconResource);
			}

			private static void CacheIcon(string assembly, string ns, string name, ImageResource overlay, IIconService iconService)
			{
				ImageResource imageResource = new ImageResource(assembly, ns, name);
				s_IconCache.Add(name, imageResource);
				ImageResource iconResource = iconService.Merge(imageResource, overlay);
				s_ReadOnlyIconCache.Add(name, iconResource);
			}
		}

		private readonly IPropertyContainer m_MemberPropertyContainer;

		/// <summary>
		/// Filled on first access to StructureProviderPropertyContainer, not in the constructor.
		/// </summary>
		private IPropertyContainer m_StructureProviderPropertyContainer;

		private readonly IconAdapter m_IconAdapter;

		private readonly IBrowsable m_InterfaceMember;

		private IPropertyContainer StructureProviderPropertyContainer
		{
			get
			{
				if (m_StructureProviderPropertyContainer != null)
				{
					return m_StructureProviderPropertyContainer;
				}
				IStructureItem service = m_InterfaceMember.GetService<IStructureItem>();
				m_StructureProviderPropertyContainer = service.GetService<IPropertyContainer>();
				return m_StructureProviderPropertyContainer;
			}
		}

		/// <summary>
		/// Handlers are discarded, so subscribers are never notified.
		/// </summary>
		public event EventHandler ObjectChanged
		{
			add
			{
			}
			remove
			{
			}
		}

		/// <summary>
		/// Member property names come first, followed by structure-provider names; reading this
		/// resolves the structure-provider container if that has not happened yet.
		/// </summary>
		public IList<string> Properties
		{
			get
			{
				List<string> properties = new List<string>(m_MemberPropertyContainer.Properties);
				properties.AddRange(StructureProviderPropertyContainer.Properties);
				return properties;
			}
		}

		public IPropertyAdapter this[string name]
		{
			get
			{
				if (name != null)
				{
					// A plain "Name" is redirected to the block-interface name property before any
					// lookup.
					if (name == "Name")
					{
						name = "PlcLanguages.BlockInterfaceService.Name";
					}
					// Matches when the requested name is contained in "FinalIcon", so both
					// "FinalIcon" and "Icon" return the icon adapter.
					if (m_IconAdapter.PropertyName.Contains(name))
					{
						return m_IconAdapter;
					}
					IPropertyAdapter iPropertyAdapter = m_MemberPropertyContainer[name];
					if (iPropertyAdapter != null)
					{
						return iPropertyAdapter;
					}
					// Only names carrying the IStructureItem prefix reach the structure-provider
					// container; any other unmatched name yields null without resolving it.
					if (name.StartsWith("Siemens.Automation.DomainServices.StructureProvider.IStructureItem."))
					{
						return StructureProviderPropertyContainer[name];
					}
					return null;
				}
				return null;
			}
		}

		public BrowsableInterfaceMemberPropertyContainer(IBrowsable interfaceMember, IWorkingContext workingContext)
		{
			if (interfaceMember == null)
			{
				throw new ArgumentNullException("interfaceMember", "The parameter must not be null!");
			}
			m_InterfaceMember = interfaceMember;
			IMember iMember = interfaceMember.UnpackToIMember();
			// The member container is fixed at construction, while the structure-provider
			// container waits until first use.
			m_MemberPropertyContainer = iMember.GetPropertyContainer();
			m_IconAdapter = new IconAdapter(interfaceMember, workingContext);
		}
	}
}
