/*
 * Holds six on/off options for a call structure display as plain read/write properties, each
 * backed by its own field, with no checks or change notice. CheckConsistency and
 * CombineMultipleCalls start true; the other four start false. No option depends on another here,
 * so ShowOnlyConflicts and ShowDoubleCalls may both be set at once.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataModule.Frame;
using Siemens.Welrator.PlcLanguages.TagSystemInternal;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public class CallStructureFilter : ICallStructureFilter
    {
        private bool m_IsGridCollapsed;

        private bool m_MaximalLocalData;

        private bool m_ShowDoubleCalls;

        private bool m_ShowOnlyConflicts;

        /// <summary>
        /// Initialized true, so a new filter checks consistency until a caller turns it off.
        /// </summary>
        private bool m_CheckConsistency = true;
        
        /// <summary>
        /// Also initialized true, so multiple calls are combined by default.
        /// </summary>
        private bool m_CombineMultipleCalls = true;

        public bool IsGridCollapsed
        {
            get
            {
                return m_IsGridCollapsed;
            }
            set
            {
                m_IsGridCollapsed = value;
            }
        }

        public bool MaximalLocalData
        {
            get
            {
                return m_MaximalLocalData;
            }
            set
            {
                m_MaximalLocalData = value;
            }
        }

        public bool CheckConsistency
        {
            get
            {
                return m_CheckConsistency;
            }
            set
            {
                m_CheckConsistency = value;
            }
        }

        public bool CombineMultipleCalls
        {
            get
            {
                return m_CombineMultipleCalls;
            }
            set
            {
                m_CombineMultipleCalls = value;
            }
        }

        public bool ShowDoubleCalls
        {
            get
            {
                return m_ShowDoubleCalls;
            }
            set
            {
                m_ShowDoubleCalls = value;
            }
        }

        public bool ShowOnlyConflicts
        {
            get
            {
                return m_ShowOnlyConflicts;
            }
            set
            {
                // Any value is stored as given; setting it does not touch ShowDoubleCalls or any
                // other flag.
                m_ShowOnlyConflicts = value;
            }
        }

    }
}
