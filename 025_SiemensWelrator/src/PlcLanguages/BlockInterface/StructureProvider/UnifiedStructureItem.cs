/*
 * Wraps a member structure data item as a structure item, taking its name and its quoted path with
 * root from the wrapped item. Parent wraps the unified parent again when it is member structure
 * data, and otherwise asks that parent for its own IStructureItem service. GetService answers the
 * relative-item request with this object and obtains member type info through a factory offered by
 * the wrapped item.
 */
using System;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.IPI.Core;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.MLString;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.IPI.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	public class UnifiedStructureItem : UnifiedStructureItemBase
    {
		public UnifiedStructureItem(IMemberStructureDataBase blockInterfaceItem)
			: base(blockInterfaceItem)
        {
        }
		public override string Name
		{
			get
			{
				return BlockInterfaceItem.Name;
			}
		}

		public override string GetQuotedNamePath()
		{
			// The cast throws InvalidCastException if the wrapped item is only an
			// IMemberStructureDataBase; Parent and GetService cast the same way.
			return ((IMemberStructureData)BlockInterfaceItem).QuotedNamePathWithRoot;
		}

		public override IStructureItem Parent
		{
			get
			{
				IMemberStructureDataBase parent = ((IMemberStructureData)BlockInterfaceItem).UnifiedParent;
				if (parent is IMemberStructureData)
				{
					return CreateStructureItem((IMemberStructureData)parent);
				}
				else
				{
					// named structure, name structure root, local static structured, local temput structured, parameter structured, or temporary structure pseudo node
					return parent.GetService<IStructureItem>();
				}
			}
		}

		#region IServiceProvider implementation
		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(IStructureRelativeItem))
			{
				return this;
			}
			else if (serviceType == typeof(IStructureMemberTypeInfo))
			{
				IStructureMemberTypeInfoFactory structureMemberTypeInfoFactory;
				// The factory is asked on each request. If the wrapped item offers no factory, the
				// result is null instead of the base class answer.
				if (((IMemberStructureData)base.BlockInterfaceItem).TryGetService(out structureMemberTypeInfoFactory))
                {
					return structureMemberTypeInfoFactory.CreateStructureMemberTypeInfo(this, base.CrcProvider);
                }
				return null;
			}
			else
			{
				return base.GetService(serviceType);
			}
		}

		#endregion
	}
	public static class StructureItemConstants
	{
		public static readonly Char[] QuoteCharacters = { '.', '[', ']', ' ', '\"' };
	}
}
