/*
 * Hands out rising integer ids. It continues after the highest id it was seeded with or told
 * about, and starts at 1 when there is none.
 */
using System;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    internal sealed class IdProvider : IIdProvider
    {
        public IdProvider(params int[] acquiredIds)
        {
            this.ReInitialise(acquiredIds);
        }

        public int AcquireId()
        {
            // int.MaxValue itself is never handed out, because the increment after returning it
            // would overflow.
            if (this.m_NextId >= int.MaxValue)
            {
                throw new OverflowException();
            }

            return this.m_NextId++;
        }

        public void ReInitialise(params int[] acquiredIds)
        {
            if (acquiredIds == null || acquiredIds.Length == 0)
            {
                this.m_NextId = IdProvider.s_FirstId;
                return;
            }

            int[] sortedIds = new int[acquiredIds.Length];
            Array.Copy(acquiredIds, sortedIds, sortedIds.Length);
            // Only the largest value matters, and sorting a copy leaves the caller's array
            // untouched; for example, [5, 2, 9] gives a next id of 10.
            Array.Sort(sortedIds);
            this.m_NextId = sortedIds.Last() + 1;
        }

        public void AddUsedId(int usedId)
        {
            // Only ever raises the next id; a used id of 3 when the next id is 10 changes nothing.
            if (usedId >= this.m_NextId)
            {
                this.m_NextId = usedId + 1;
            }
        }

        private const int s_FirstId = 1;
        private int m_NextId;
    }
}
