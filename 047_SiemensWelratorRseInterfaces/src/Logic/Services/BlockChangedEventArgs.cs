/*
 * Event data carrying one block number, fixed at construction and exposed read-only; any int,
 * including a negative one, is stored as given.
 */
using System;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    public class BlockChangedEventArgs:EventArgs
    {
        private int m_BlockNumber;

        public BlockChangedEventArgs(int blockNumber)
        {
            m_BlockNumber  = blockNumber;
        }

        public int BlockNumber
        {
            get { return m_BlockNumber;}
        }
    }
}
