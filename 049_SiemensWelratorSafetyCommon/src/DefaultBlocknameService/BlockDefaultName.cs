/*
 * Finds a block name that is not yet used on the failsafe CPU. The name is built from a localized
 * resource pattern, filled first with a runtime-group number and then with a running index, and
 * each candidate is checked with the block service. GetDefaultname tries indexes from LowerBound
 * up to 32766 and returns the first unique name, or an empty string if none is unique. The
 * candidate is kept in the m_DefaultName field, which the name-building methods and
 * GetUniqueNameSingle share, so these methods must run in that order.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Common.DefaultBlocknameService
{
    internal class BlockDefaultName : IDefaultName
    {
        private readonly IBlockService m_BlockService;
        private MultiLanguageString m_DefaultName;

        protected readonly IFCpu m_FCpu;

        /// <summary>
        /// Candidate runtime-group IDs. Subclasses pick the number to put into the name from this
        /// set.
        /// </summary>
        protected int[] RtgRange { get; } = new int[] { 1, 2 };

        public BlockDefaultName(IBlockService blockService, IFCpu fcpu)
        {
            m_BlockService = blockService;
            m_FCpu = fcpu;
        }

        public BlockDefaultName(IBlockService blockService, IFCpu fcpu, BlockClass blockType)
            : this(blockService, fcpu)
        {
            StandardBlockType = blockType;
        }

        private BlockClass StandardBlockType { get; }

        public virtual MultiLanguageString GetDefaultname()
        {
            // UpperBound is exclusive, so the highest index tried is 32766.
            for (int i = LowerBound; i < UpperBound; ++i)
            {
                DetermineDefaultName(i);
                MultiLanguageString result = GetUniqueNameSingle();
                // An empty result means the candidate was not unique, so the loop goes on to the
                // next index.
                if (!string.IsNullOrEmpty(result.ToString()))
                {
                    return result;
                }
            }

            return new MultiLanguageString(string.Empty);
        }

        protected virtual string ResourceId => "MsgDefaultBlockname";

        protected virtual int LowerBound => 1;

        private int UpperBound => 32767;

        protected virtual ExtendedBlockType ConvertedBlockType => BlockTypeConverter.ConvertBlockType(StandardBlockType);

        protected virtual string DefaultNameString => DetermineDefaultName().ToString();

        protected virtual int GetRtgNumber()
        {
            return 1;
        }

        protected MultiLanguageString DetermineDefaultName()
        {
            // The resource text is formatted with the runtime-group number as argument 0 and the
            // literal "{0}" as argument 1. The result is itself a format string, and
            // DetermineDefaultName(int) later puts the index into its "{0}".
            m_DefaultName = (MultiLanguageString)string.Format(new MultiLanguageString(ResourceId, typeof(DefaultBlocknameService)).ToString(),
                GetRtgNumber(), "{0}");
            return m_DefaultName;
        }

        protected void DetermineDefaultName(int index)
        {
            // Reading DefaultNameString rebuilds the pattern and overwrites m_DefaultName. The
            // formatted name with the index then replaces it.
            m_DefaultName = new MultiLanguageString(string.Format(DefaultNameString, index));
        }

        protected MultiLanguageString GetUniqueNameSingle()
        {
            return GetUniqueNameSingle(m_DefaultName);
        }

        private MultiLanguageString GetUniqueNameSingle(MultiLanguageString name)
        {
            // Uniqueness is checked against the CPU's core object for the converted block type. A
            // name already in use yields an empty string instead of the name.
            if (m_BlockService.IsNameUnique(m_FCpu.ExtractEncapsulatedCoreObject(), name.ToString(), ConvertedBlockType,
                TRefBehaviour.NoGenerics))
            {
                return name;
            }

            return new MultiLanguageString(string.Empty);
        }
    }
}
