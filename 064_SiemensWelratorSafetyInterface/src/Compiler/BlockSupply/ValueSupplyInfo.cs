/*
 * Describes where values are supplied from: a data block, the collection of value DB member
 * suppliers and, optionally, a multi-instance member. Only the data block store is reported as
 * required. Setting the multi-instance member also overwrites the data block with that member's
 * block, so the two stay consistent when a multi-instance is used.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Extensions;

namespace Siemens.Welrator.Safety.Interface.Compiler.BlockSupply
{
	/// <summary>
	/// The debugger shows the DebugString result without quotes.
	/// </summary>
	[DebuggerDisplay("{" + nameof(DebugString) + "(),nq}")]
	internal class ValueSupplyInfo : DtoBase<ValueSupplyInfo>
	{
		private readonly PropertyStore<IFDataBlock> m_DataBlock;
		private readonly PropertyStore<ICollection<IValueDbMemberSupplierBase>> m_ValueDbSupplyMembers;

		/// <summary>
		/// Kept in a plain field rather than a store, so it is not part of the required properties.
		/// </summary>
		private ICompileInterfaceMember m_MultiInstance;

		[UsedImplicitly]
		public ValueSupplyInfo()
		{
		    m_DataBlock = CreateStore<IFDataBlock>(nameof(DataBlock));
			m_ValueDbSupplyMembers = CreateStore<ICollection<IValueDbMemberSupplierBase>>(nameof(ValueDbMemberSuppliers));
		}
		
		public bool IsMultiInstance => m_MultiInstance != null;
	    
		public ICompileInterfaceMember MultiInstance
		{
			get => m_MultiInstance;
            set
			{
                m_MultiInstance = value;
                // The value must not be null, because its Block is read here. A block that is not
                // an instance data block sets DataBlock to null.
                m_DataBlock.Value = m_MultiInstance.Block as IFInstanceDataBlock;
            }
		}
        
		public IFDataBlock DataBlock
		{
			get => m_DataBlock.Value;
		    set => m_DataBlock.Value = value;
		}

		public ICollection<IValueDbMemberSupplierBase> ValueDbMemberSuppliers
		{
			get => m_ValueDbSupplyMembers.Value;
			set => m_ValueDbSupplyMembers.Value = value;
		}
        
        protected override IEnumerable<IPropertyStore> GetRequiredProperties()
        {
            return new Collection<IPropertyStore> { m_DataBlock };
        }

	    /// <summary>
	    /// Null names concatenate as empty text, so a missing data block shows as "DataBlock=" with
	    /// nothing after it.
	    /// </summary>
	    protected virtual string DebugString()
	    {
		    var compactName = GetType().GetCompactName();
		    var dataBlockName = DataBlock?.Name;
		    var multiInstanceName = MultiInstance?.Name;
		    return compactName + " DataBlock=" + dataBlockName + " Multiinstance=" + multiInstanceName;
	    }
	}
}
