/*
 * Gives an object view of one graph code block: its pre- and post-operations, the sequence
 * structure, block alarm settings, separate alarm settings for supervision, interlock and step
 * times, and the graph version string. The model also declares a parameterless Flush.
 */
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    public interface IGraphDomainModel
    {
        ICodeBlock GraphBlock { get; }
        IPermanentOperations PreOperations { get; }
        IPermanentOperations PostOperations { get; }

        IGraphStructure GraphStructure { get; }
        IGraphAlarmsSettings GraphAlarmsSettings { get; }

        IAlarmSettings SupervisionAlarmSettings { get; }

        IAlarmSettings InterlockAlarmSettings { get; }

        IAlarmSettings StepTimesAlarmSettings { get; }

        void Flush();

        string GraphVersion { get; }
    }
}
