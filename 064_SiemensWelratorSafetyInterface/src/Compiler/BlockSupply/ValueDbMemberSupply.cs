/*
 * Member DTO for a value data block member that holds the data block, its value supply source and
 * the coded tree as three stores, all reported as required. Its runtime group is resolved by
 * asking the coded tree for the group of the data block, taken as an instance data block.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.Compiler.BlockSupply
{
	internal class ValueDbMemberSupply : MemberDtoBase<ValueDbMemberSupply>
	{
		private readonly PropertyStore<IFDataBlock> m_DataBlock;

		private readonly PropertyStore<IValueSupplySource> m_Source;

		private readonly PropertyStore<ICodedTree> m_CodedTree;
        
		/// <summary>
		/// Public parameterless constructor needed by the new() constraint of MemberDtoBase.
		/// </summary>
		[UsedImplicitly]
		public ValueDbMemberSupply()
		{
			m_DataBlock = CreateStore<IFDataBlock>(nameof(DataBlock));
			m_Source = CreateStore<IValueSupplySource>(nameof(Source));
			m_CodedTree = CreateStore<ICodedTree>(nameof(CodedTree));
        }

        public IFDataBlock DataBlock
		{
			get => m_DataBlock.Value;
			set => m_DataBlock.Value = value;
		}

		public IValueSupplySource Source
		{
			get => m_Source.Value;
			set => m_Source.Value = value;
		}

		internal ICodedTree CodedTree => m_CodedTree.Value;

		/// <summary>
		/// The coded tree has only this setter. It must be set before Runtimegroup is first read,
		/// because the lookup goes through it.
		/// </summary>
		public void SetCodedTree(ICodedTree codedTree)
		{
			m_CodedTree.Value = codedTree;
		}
        
        protected override IEnumerable<IPropertyStore> GetMemberDtoProperties()
        {
            return new Collection<IPropertyStore> { m_DataBlock, m_Source, m_CodedTree };
        }

        protected override bool TryGetRuntimegroup(out IFRuntimegroup runtimegroup)
        {
            // The as cast gives null when DataBlock is not an instance data block, and that null
            // is passed on to the lookup.
            var instanceDataBlock = DataBlock as IFInstanceDataBlock;
            return CodedTree.TryGetRuntimeGroupOfInstance(instanceDataBlock, out runtimegroup);
        }
    }
}
