// Stand-in for the host framework: Siemens.Automation.ObjectFrame.Conversion interface IConvertStates, the states of the
// conversion steps of a project upgrade (which step is available, which has finished).
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConvertStates
    {
        /// <summary>Whether the conversion step of the name has finished.</summary>
        bool IsFinished(string convertState);

        /// <summary>Marks the conversion step of the name available; returns the cookie that identifies it to SetFinished
        /// (053's V13 upgrade controller keeps it as an int).</summary>
        int SetAvailable(string convertState);

        /// <summary>Marks the conversion step of the cookie SetAvailable returned finished.</summary>
        void SetFinished(int cookie);
    }
}
