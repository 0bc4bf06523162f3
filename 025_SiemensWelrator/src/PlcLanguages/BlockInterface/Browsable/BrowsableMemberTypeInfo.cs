/*
 * Defines three singleton type descriptions for browsable members: one for leaf items, one for
 * container items and one for base-member containers. Each passes a type name and its base type
 * descriptions to BrowsableMemberTypeInfoBase. This builds a small hierarchy in which the
 * container lists the leaf description as its base and the base-member container lists both.
 * UnifiedBrowsable.GetBrowsableType hands out these instances.
 */
namespace Siemens.Welrator.PlcLanguages.BlockInterface.Browsable
{
	using System;

	using Siemens.Automation.Basics.Browsing;

	/// <summary>
	/// Type info for browsable instances of LeafStructureItem
	/// </summary>
	internal sealed class BrowsableMemberTypeInfo : BrowsableMemberTypeInfoBase
	{
		private BrowsableMemberTypeInfo()
			: base(
				"Siemens.Simatic.Lang.StructureProvider.LeafStructureItem",
				// BaseType == BaseType.Absolute
				Automation.DomainServices.StructureProvider.BrowsableTypeInfo.Create(
					Automation.DomainServices.StructureProvider.BaseType.Absolute))
		{
		}

		/// <summary>
		/// The two classes below read this field in their own initializers. That read runs this
		/// class's static initialization first, so the reference they pass as a base type is
		/// already set.
		/// </summary>
		public static readonly IBrowsableTypeInfo Instance = new BrowsableMemberTypeInfo();
	}

	/// <summary>
	/// Type info for browsable instances of ContainerStructureItem
	/// </summary>
	internal sealed class BrowsableMemberContainerTypeInfo : BrowsableMemberTypeInfoBase
	{
		private BrowsableMemberContainerTypeInfo()
			: base(
				"Siemens.Simatic.Lang.StructureProvider.ContainerStructureItem",
				// BaseType == BaseType.Group
				Automation.DomainServices.StructureProvider.BrowsableTypeInfo.Create(
					Automation.DomainServices.StructureProvider.BaseType.Group),
				// BrowsableMemberTypeInfo
				BrowsableMemberTypeInfo.Instance)
		{
		}

		public static readonly IBrowsableTypeInfo Instance = new BrowsableMemberContainerTypeInfo();
	}

	/// <summary>
	/// Type info for browsable instances of BaseMemberContainerStructureItem
	/// </summary>
	internal sealed class BrowsableBaseMemberContainerTypeInfo : BrowsableMemberTypeInfoBase
	{
		private BrowsableBaseMemberContainerTypeInfo()
			: base(
				"Siemens.Simatic.Lang.StructureProvider.BaseMemberContainerStructureItem",
				// BrowsableMemberContainerTypeInfo
				BrowsableMemberContainerTypeInfo.Instance,
				// BrowsableMemberTypeInfo
				BrowsableMemberTypeInfo.Instance)
		{
		}

		public static readonly IBrowsableTypeInfo Instance = new BrowsableBaseMemberContainerTypeInfo();
	}

}
