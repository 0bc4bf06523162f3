/*
 * Holds the filter choices of the assignment view: an only-assigned flag and, for each of the
 * input, output, memory, counter and timer areas, a checked flag plus a sorted list keyed by int.
 * All flags start true and all lists start empty. Each list is created once and never replaced.
 * The Set methods refill that same instance, so a reference obtained earlier from the getter shows
 * the new contents.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public class AssignmentFilterObject
    {
        public bool OnlyAssignedFlag
        {
            get { return m_OnlyAssignedFlag; }
            set { m_OnlyAssignedFlag = value; }
        }

        private bool m_OnlyAssignedFlag = true;

        private readonly SortedList<int, string> m_Input = new SortedList<int, string>();

        public bool InputChecked
        {
            get { return m_InputChecked; }
            set { m_InputChecked = value; }
        }

        private bool m_InputChecked = true;

        public SortedList<int, string> Input
        {
            get { return m_Input; }
        }

        public void SetInput(SortedList<int,string> sortedList)
        {
            // Clearing first ensures no entry of the previous contents survives next to the new
            // ones.
            m_Input.Clear();
            m_Input.AddRange(sortedList);
        }

        private readonly SortedList<int, string> m_Output = new SortedList<int, string>();

        public bool OutputChecked
        {
            get { return m_OutputChecked; }
            set { m_OutputChecked = value; }
        }

        private bool m_OutputChecked = true;

        public SortedList<int, string> Output
        {
            get { return m_Output; }
        }

        public void SetOutput(SortedList<int,string> sortedList)
        {
            m_Output.Clear();
            m_Output.AddRange(sortedList);
        }



        private readonly SortedList<int, string> m_Memory = new SortedList<int, string>();

        public bool MemoryChecked
        {
            get { return m_MemoryChecked; }
            set { m_MemoryChecked = value; }
        }

        private bool m_MemoryChecked = true;

        public SortedList<int, string> Memory
        {
            get { return m_Memory; }
        }

        public void SetMemory(SortedList<int,string> sortedList)
        {
            m_Memory.Clear();
            m_Memory.AddRange(sortedList);
        }

        private readonly SortedList<int, string> m_Counter = new SortedList<int, string>();

        public bool CounterChecked
        {
            get { return m_CounterChecked; }
            set { m_CounterChecked = value; }
        }

        private bool m_CounterChecked = true;

        /// <summary>
        /// Counter and Timer have no Set method; their contents are changed only through the list
        /// this getter returns.
        /// </summary>
        public SortedList<int, string> Counter
        {
            get { return m_Counter; }
        }

        private readonly SortedList<int, string> m_Timer = new SortedList<int, string>();

        public bool TimerChecked
        {
            get { return m_TimerChecked; }
            set { m_TimerChecked = value; }
        }

        private bool m_TimerChecked = true;

        public SortedList<int, string> Timer
        {
            get { return m_Timer; }
        }
    }
}
