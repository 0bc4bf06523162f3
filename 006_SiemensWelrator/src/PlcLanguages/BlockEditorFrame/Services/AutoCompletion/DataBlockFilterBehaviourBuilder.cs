/*
 * Collects optional data block criteria through chained setters and turns them into one
 * FilterBehaviour in Build. Each criterion left at its unset value (Unknown, null or a negative
 * number) becomes a true filter and drops out of the && chain, while every criterion that is set
 * must match. Setters return the same instance, may come in any order or be repeated with the last
 * value kept, and Build does not reset state.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

    internal class DataBlockFilterBehaviourBuilder : IDataBlockFilterBehaviourBuilder
    {
        /// <summary>
        /// Fixed at construction; Unknown leaves the data block type unrestricted.
        /// </summary>
        private readonly DatablockType m_DatablockType;
        private BlockClass m_OfType;
        private string m_OfName;
        private int m_OfNumber;
        private IBrowsable m_GeneratedFrom;
        private IBrowsable m_GeneratedFromMaster;

        /// <summary>
        /// OfType starts at Unknown, the name at null and the number at -1, the values Build treats
        /// as unset; both browsable fields start null.
        /// </summary>
        public DataBlockFilterBehaviourBuilder(DatablockType type)
        {
            this.m_DatablockType = type;
            this.m_OfType = BlockClass.Unknown;
            this.m_OfName = null;
            this.m_OfNumber = -1;
        }

        public IDataBlockFilterBehaviourBuilder OfType(BlockClass type)
        {
            this.m_OfType = type;
            return this;
        }

        public IDataBlockFilterBehaviourBuilder OfName(string name)
        {
            this.m_OfName = name;
            return this;
        }

        public IDataBlockFilterBehaviourBuilder OfNumber(int number)
        {
            this.m_OfNumber = number;
            return this;
        }

        public IDataBlockFilterBehaviourBuilder GeneratedFrom(IBrowsable browsable)
        {
            this.m_GeneratedFrom = browsable;
            return this;
        }

        public IDataBlockFilterBehaviourBuilder GeneratedFromMaster(IBrowsable browsable)
        {
            this.m_GeneratedFromMaster = browsable;
            return this;
        }

        public IFilterBehaviour Build(FinishingBehaviour behaviour = FinishingBehaviour.Adopt)
        {
            var typeRule =
                (this.m_DatablockType == DatablockType.Unknown || AttributeSetFilters.GeneralDataBlockSourceData.Type.Is(this.m_DatablockType.ToModelDatablockType()));

            var ofTypeRule =
                (this.m_OfType == BlockClass.Unknown || AttributeSetFilters.GeneralDataBlockSourceData.OfType.Is(this.m_OfType.ToBlockType()));

            // Name matching is case sensitive, unlike the factory's case-insensitive name filter.
            var ofNameRule =
                (this.m_OfName == null || AttributeSetFilters.GeneralDataBlockSourceData.OfName.Is(this.m_OfName,CaseSensitivity.Sensitive));

            // Zero counts as a real block number; only negative values turn the rule off, so
            // OfNumber(-5) behaves as if OfNumber was never called.
            var ofNumberRule =
                (this.m_OfNumber < 0 || AttributeSetFilters.GeneralDataBlockSourceData.OfNumber.Is(this.m_OfNumber));

            var isGeneratedRule =
                (this.m_GeneratedFrom == null || RelationFilters.IsGeneratedFrom(this.m_GeneratedFrom));

            var isGeneratedFromMasterRule =
                (this.m_GeneratedFromMaster == null || RelationFilters.GeneratedFromMaster(this.m_GeneratedFromMaster));

            // Example: OfType(FunctionBlock).OfNumber(3) gives true && FB type && true && number 3
            // && true && true, paired with the finishing behaviour, Adopt by default.
            return new FilterBehaviour(typeRule && ofTypeRule && ofNameRule && ofNumberRule && isGeneratedRule && isGeneratedFromMasterRule, behaviour);
        }
    }
}
