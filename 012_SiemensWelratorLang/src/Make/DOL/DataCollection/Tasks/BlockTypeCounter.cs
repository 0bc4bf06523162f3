/*
 * Counts collected blocks by block class through a MakeServiceCounter and keeps the OB objects it
 * has seen, so each OB is counted once even if it is collected again. The OBs property converts
 * the kept objects to code blocks.
 */
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
    sealed class BlockTypeCounter
    {
        public MakeServiceCounter Counter { get { return m_Counter; } }

        public IEnumerable<ICodeBlock> OBs
        {
            get { return m_OBs.ToIECPLObject().OfType<ICodeBlock>(); }
        }

        public BlockTypeCounter()
        {
            m_OBs = new List<ICoreObject>(2);
        }

        public void CollectBlock(BlockClass bt, ICoreObject block)
        {
            if (bt == BlockClass.OB)
            {
                // Linear Contains on a list. The duplicate check applies only to OBs; blocks of
                // other classes are counted every time they arrive.
                if (!m_OBs.Contains(block))
                {
                    m_Counter.CountBlock(bt, block);
                    m_OBs.Add(block);
                }
            }
            else
                m_Counter.CountBlock(bt, block);
        }

        internal void CollectBlock(BlockData data)
        {
            var blockClass = data.BlockClass;
            // Only DB and OB blocks are fetched; every other class is counted with a null block.
            var block = (blockClass == BlockClass.DB || blockClass == BlockClass.OB) ? data.GetBlock() : null;
            CollectBlock(blockClass, block);
        }

        MakeServiceCounter m_Counter;
        readonly List<ICoreObject> m_OBs;
    }
}
