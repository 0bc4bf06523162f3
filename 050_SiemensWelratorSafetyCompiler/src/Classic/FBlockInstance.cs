/*
 * Pairs a code block with its instance data block and exposes both as read-only properties; the
 * constructor stores the references as given, without checks.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal class FBlockInstance : IFBlockInstance
    {
        private readonly IFCodeBlock m_Block;
        private readonly IFDataBlock m_Idb;

        internal FBlockInstance(IFCodeBlock blk, IFDataBlock idb)
        {
            m_Block = blk;
            m_Idb = idb;
        }

        public IFCodeBlock Block
        {
            get { return m_Block; }
        }

        public IFDataBlock Idb
        {
            get { return m_Idb; }
        }
    }
}
