/*
 * Holds the option set for a dependency structure display as plain mutable flags and one level
 * count. Each property reads and writes its backing field directly, with no validation, change
 * notification or coupling between options, so callers may set them in any order.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public class DependencyStructureFilter
    {
        private bool m_IsGridCollapsed;
        private bool m_ShowOnlyConflicts;
        private bool m_ShowDoubleCalls;
        /// <summary>
        /// No range is enforced: any int, including zero or a negative number, is stored as given,
        /// and it starts at 0.
        /// </summary>
        private int m_HierarchyLevels;
        private bool m_CallPath;
        /// <summary>
        /// Consistency checking and combining of multiple calls start enabled, and every other flag
        /// starts false, so a new instance has only these two on.
        /// </summary>
        private bool m_CheckConsistency = true;
        private bool m_CombineMultipleCalls = true;

        public bool IsGridCollapsed
        {
            get
            {
                return this.m_IsGridCollapsed;
            }
            set
            {
                this.m_IsGridCollapsed = value;
            }
        }

        public bool CallPath
        {
            get
            {
                return this.m_CallPath;
            }
            set
            {
                this.m_CallPath = value;
            }
        }

        public int HierarchyLevels
        {
            get
            {
                return this.m_HierarchyLevels;
            }
            set
            {
                this.m_HierarchyLevels = value;
            }
        }

        public bool ShowDoubleCalls
        {
            get
            {
                return this.m_ShowDoubleCalls;
            }
            set
            {
                this.m_ShowDoubleCalls = value;
            }
        }

        public bool CheckConsistency
        {
            get
            {
                return this.m_CheckConsistency;
            }
            set
            {
                this.m_CheckConsistency = value;
            }
        }

        public bool CombineMultipleCalls
        {
            get
            {
                return this.m_CombineMultipleCalls;
            }
            set
            {
                this.m_CombineMultipleCalls = value;
            }
        }

        /// <summary>
        /// Stored independently of ShowDoubleCalls, so nothing here stops both being true at once.
        /// </summary>
        public bool ShowOnlyConflicts
        {
            get
            {
                return this.m_ShowOnlyConflicts;
            }
            set
            {
                this.m_ShowOnlyConflicts = value;
            }
        }
    }
}
