/*
 * Holds one named comparison result and exposes its severity as three mutually exclusive flags
 * plus the raw state.
 */
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    public class PropertyMatchInfo : IPropertyMatchInfo
    {
        private string m_Name;
        private ErrorState m_CompareResult;

        public PropertyMatchInfo(string name, ErrorState compareResult)
        {
            m_Name = name;
            m_CompareResult = compareResult;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public bool IsEqual
        {
            // NotSet is read as "no difference found", so a property counts as equal only when no
            // warning or error was recorded.
            get { return m_CompareResult.Equals(ErrorState.NotSet); }
        }

        public bool IsInWarningState
        {
            get { return m_CompareResult.Equals(ErrorState.Warning); }
        }

        public bool IsInErrorState
        {
            get { return m_CompareResult.Equals(ErrorState.Error); }
        }

        public ErrorState CompareState
        {
            get { return m_CompareResult; }
        }
    }
}
