/*
 * Extends the loadable binary of a failsafe block with access to a code block's long-constant
 * tables, and records at construction whether the block is a plus block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Common.XmlSupport;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FCodeBlockLoadableBinary : FBlockLoadableBinary
    {
        public FCodeBlockLoadableBinary(IFailsafeObjectFactory failsafeObjectFactory, IBlock block, ICoreObject coreObject, bool isPlusBlock) :
            base(coreObject, failsafeObjectFactory, block)
        {
            m_IsPlusBlock = isPlusBlock;
        }

        private readonly bool m_IsPlusBlock;

        /// <summary>
        /// Reads the plus binary's immediate long table directly, without consulting m_IsPlusBlock.
        /// </summary>
        public override byte[] Longconstants
        {
            get { return PlusLoadableCodeBlockBinary.ImmediateLongTable; }
        }

        /// <summary>
        /// True only for plus blocks whose closed output-interface long table exists and is
        /// non-empty. The null-conditional also covers a missing plus binary, and the table is
        /// fetched once for the null check and again for its length.
        /// </summary>
        public override bool HasClosedLongConstants
        {
            get
            {
                if (m_IsPlusBlock)
                {
                    if (PlusLoadableCodeBlockBinary?.GetClosedImmediateLongTable(PlusBinaryType.OutputInterface) != null)
                    {
                        return PlusLoadableCodeBlockBinary.GetClosedImmediateLongTable(PlusBinaryType.OutputInterface).Length > 0;
                    }
                }
                return false;
            }
        }
    }
}
