// Stand-in for the host framework: Siemens.Automation.ObjectFrame.Conversion interface IConvertStates, the states of the
// conversion steps of a project upgrade (which step is available, which has finished).
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConvertStates
    {
        /// <summary>Whether the conversion step of the name has finished.</summary>
        bool IsFinished(string convertState);

        /// <summary>Marks the conversion step of the name available; true when it was set.</summary>
        bool SetAvailable(string convertState);
    }
}
