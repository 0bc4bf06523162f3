/*
 * Presents a member structure data view as the root structure item: it has no parent, its name is
 * the view's name and its quoted path is the view's type name. Lookups by address offset or by
 * name path resolve members in the view and wrap them through CreateStructureItem. Relative name
 * paths arrive as separate segments, and index segments are glued to the preceding name before
 * parsing. GetService returns null once the view is disposed; otherwise it hands out the root, the
 * view, browsing, resolver and type info services before deferring to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.CommonServices.Browsing;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.BehaviorExtension;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.IPI.Core;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.IPI.BL.MemberStructureData;
using Siemens.Welrator.Lang.IPI.Common._BlockInterface.UnifiedStructureProvider;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.IPI.Utilities;
using IStructureRootTypeInfo = Siemens.Automation.DomainServices.StructureProvider.TypeSystem.IStructureRootTypeInfo;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
    public sealed class UnifiedStructureRoot : UnifiedStructureItemBase, IUnifiedStructureRootInternal, IUnifiedStructureRoot, IStructureRoot
    {
		/// <summary>
		/// Set only by the constructor; both View and BlockInterfaceItem of
		/// IUnifiedStructureRootInternal return it.
		/// </summary>
		private IMemberStructureDataView m_View
		{
			get;
		}
		IMemberStructureDataView IUnifiedStructureRootInternal.View => m_View;
		IMemberStructureDataView IUnifiedStructureRootInternal.BlockInterfaceItem => m_View;

		/// <summary>
		/// Matches a whole segment made only of a bracketed, comma-separated list of integers, such
		/// as "[3]" or "[-1,2]". Whitespace in the pattern is ignored, so "[1, 2]" and "a[1]" do
		/// not match.
		/// </summary>
		private static readonly Regex s_IsArrayIndexString = new Regex(
			@"^ \[ (-?\d+,)* -?\d+ \] $",
			RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

		#region Constructors & Destructors and such

		public UnifiedStructureRoot(IMemberStructureDataView blockInterfaceItem)
			: base(blockInterfaceItem)
        {
			m_View = blockInterfaceItem;
		}
		#endregion

		#region IUnifiedStructureRootInternal implementation
		bool IUnifiedStructureRootInternal.IsInstanceDatablock => m_View.IsInstanceDatablock;
		/// <summary>
		/// Null for any view that is not an instance data block; otherwise the name of the view's
		/// source root.
		/// </summary>
		string IUnifiedStructureRootInternal.SourceBlockName
		{
			get
			{
				if (!m_View.IsInstanceDatablock)
				{
					return null;
				}
				return m_View.SourceRoot.Name;
			}
		}
		#endregion

		#region IUnifiedStructureRoot implementation
		public IStructureTarget Target => m_View.Target;
		#endregion

		#region IUnifiedStructureRoot Members

		internal IEnumerable<IStructureItem> GetMembersByAddressOffsetCore(uint offsetToRoot, int bitsize = -1)
		{
			// A bitsize of -1 is the default that GetMembersByAddressOffset passes. If no member
			// is found at the offset, the result is an empty sequence rather than null.
			IMemberStructureData member = m_View.AbsoluteLookup(offsetToRoot, bitsize);
			if (member != null)
			{
				// The offset is cast to int, so values above int.MaxValue become negative in an
				// unchecked context.
				return m_View.GenerateMemberList(member, (int)offsetToRoot);
			}
			else
			{
				return Enumerable.Empty<IStructureItem>();
			}
		}

		public IEnumerable<IStructureItem> GetMembersByAddressOffset(uint offsetToRoot)
		{
			return GetMembersByAddressOffsetCore(offsetToRoot);
		}

		public IStructureItem TryFindStructureItem(string namePathToRoot)
		{
			try
			{
				// An ArgumentException from parsing or lookup gives null, as does any lookup state
				// other than Ok.
				AccessPath ap = AccessPath.FromString(namePathToRoot);

				AccessResult<IMemberStructureData> result = m_View.Lookup(ap);
				if (result.State == AccessLookupResult.Ok)
				{
					return CreateStructureItem(result.Member);
				}
			}
			catch (ArgumentException)
			{
				return null;
			}
			return null;
		}
		#endregion

		#region IStructureRoot implementation

		bool IStructureRoot.TryResolveRelativeNamePath(IEnumerable<string> namePath, out IStructureItem item)
		{
			// An empty path names the root itself. A null sequence makes Any throw
			// ArgumentNullException, and parse errors are not caught here.
			if (!namePath.Any())
			{
				item = this;
				return true;
			}

			item = null;
			AccessPath ap = ParseToAccessPath(namePath);
			AccessResult<IMemberStructureData> result = m_View.Lookup(ap);
			if (result.State == AccessLookupResult.Ok)
			{
				item = CreateStructureItem(result.Member);
				// If CreateStructureItem gives null, the resolution fails.
				if (item != null)
				{
					return true;
				}
			}
			return false;
		}

		private static AccessPath ParseToAccessPath(IEnumerable<string> namePath)
		{
			// For example, the segments "Motor", "[2]" and "Speed" become "Motor[2]" and "Speed"
			// before each part is parsed. An index segment with nothing before it reads position
			// -1 and throws ArgumentOutOfRangeException.
			List<string> newNamePath = new List<string>();
			foreach (string namePart in namePath)
			{
				if (IsArrayIndex_String(namePart))
				{
					string fixedName = newNamePath[newNamePath.Count - 1] + namePart;
					newNamePath[newNamePath.Count - 1] = fixedName;
				}
				else
				{
					newNamePath.Add(namePart);
				}
			}
			return new AccessPath(newNamePath.Select(x => AccessPathPart.Parse(x)));
		}

		private static bool IsArrayIndex_String(string value)
		{
			return s_IsArrayIndexString.IsMatch(value);
		}

		/// <summary>
		/// Immutable pair of flags handed out by DescendantsAddressState.
		/// </summary>
		sealed class DescendentAddressState : IDescendantsAddressState
		{
			private readonly bool m_SupportsGenericAddressing;
			private readonly bool m_HasValidGenericAdresses;

			public DescendentAddressState(bool supportsGenericAdressing, bool hasValidGenericAdress)
			{
				m_SupportsGenericAddressing = supportsGenericAdressing;
				m_HasValidGenericAdresses = hasValidGenericAdress;
			}

			public bool SupportsGenericAddressing => m_SupportsGenericAddressing;

			public bool HasValidGenericAdresses => m_HasValidGenericAdresses;
		}
		IDescendantsAddressState IStructureRoot.DescendantsAddressState
		{
			// A new state is created on each access. Generic addresses count as valid only when
			// the view has valid offsets and at least one child.
			get
			{
				// why? because UnifiedStructureRoot relies on member, when InterfaceSubset == Members, otherwise accessing UnifiedStructureRoot throws exception
				return new DescendentAddressState(
					SupportsGenericAddressing,
					m_View.HasValidOffsets && m_View.Children.Count > 0);
			}
		}
		#endregion

		#region IServiceProvider implementation
		public override object GetService(Type serviceType)
		{
			// Checked first, so a disposed view yields null for every request, including those the
			// base class would answer.
			if (m_View.IsDisposed ) 
			{
				return null;
			}
			else if (serviceType == typeof(IStructureRoot))
			{
				// Each branch compares types exactly, so a request for another interface this root
				// implements goes to the base class.
				return this;
			}
			else if (serviceType == typeof(MemberStructureDataViewUsingIPIMember))
			{
				return m_View;
			}
			else if (serviceType == typeof(IBrowsable))
			{
				// the following is needed by all visitors since we need also to be able to browse
				// something like an UnifiedStructureItem
				return ((IServiceProvider)GetService(typeof(ICoreObject))).GetService(typeof(IBrowsable));
			}
			else if (serviceType == typeof(IStructureRootInstanceObjectResolver))
			{
				// required for UnifiedStructureProvider<T>.FindSourceMemberDescriptors
				return new StructureRootInstanceObjectResolver(m_View);
			}
			else if (serviceType == typeof(ITargetMuxPlcService))
			{
				return TargetMuxPlcServiceFactory.GetOrCreateService(this);
			}
			else if (serviceType == typeof(IStructureRootTypeInfo))
			{
				IStructureRootTypeInfoFactory factory;
				// If the view offers no type info factory, the request returns null instead of
				// reaching the base class.
				if (ServiceProviderExtensions.TryGetService(m_View, out factory))
				{
					return factory.CreateStructureRootTypeInfo(this, base.CrcProvider);
				}
				return null;
			}
			else
			{
				return base.GetService(serviceType);
			}
		}
		#endregion

		#region IbrowsableCounterpartProvider implementation
		// root does not have a designer DataType
		public override IDataType DataType => new UnifiedDataTypeRootProvider(this);

		// from IAccessibility
		public override Accessiblity this[Consumer consumer]
		{
			get
			{
				// Every consumer gets the same accessibility.
				return Accessiblity.GetAddressBookValue;
			}
		}

		#endregion

		#region IStructureItem Implementation

		/// <summary>
		/// Gets the name.
		/// </summary>
		public override string Name
		{
			get
			{
				return m_View.Name;
			}
		}

		/// <summary>
		/// Returns the quoted namepath using the symbolic name space
		/// </summary>
		/// <returns>The quoted namepath</returns>
		public override string GetQuotedNamePath()
		{
			// The root's quoted name path is the view's type name, not its Name.
			return m_View.TypeName;
		}

		/// <summary>
		/// Gets the parent.
		/// </summary>
		public override IStructureItem Parent
		{
			get
			{
				// The root has no parent, so Parent chains of items stop here.
				return null;
			}
		}

		#endregion
		protected override bool IsValidTypeSafeAddress()
		{
			// Data block roots report no valid type-safe address; other roots defer to the base
			// class.
			if (m_View.IsDatablock)
			{
				return false;
			}
			return base.IsValidTypeSafeAddress();
		}

		protected override bool IsValidGenericAddress()
		{
			// Same rule for generic addresses.
			if (m_View.IsDatablock)
			{
				return false;
			}
			return base.IsValidGenericAddress();
		}

		/// <summary>
		/// Provides the <see cref="IBrowsable"/> of a core object, obtained as a service
		/// of the <see cref="ICoreObject"/>.
		/// </summary>
		/// <param name="coreObject">the source core object</param>
		/// <returns>the browsable</returns>
		public override IBrowsable ProvideBrowsable(ICoreObject coreObject)
		{
			return coreObject.GetService<IBrowsable>();
		}

		/// <summary>
		/// Provides the <see cref="ICoreObject"/> of <see cref="IBrowsable"/>.
		/// </summary>
		/// <param name="browsable">the source Browsable</param>
		/// <returns>the Core object</returns>
		public override ICoreObject ProvideCoreObject(IBrowsable browsable)
		{
			return browsable.GetService<ICoreObject>();
		}

		public override string ToString()
		{
			// With a null view, the null-conditional yields null and the concatenation prints only
			// the prefix.
			return "UnifiedStructureRoot: view=" + (this.m_View)?.ToString();
		}
	}
}
