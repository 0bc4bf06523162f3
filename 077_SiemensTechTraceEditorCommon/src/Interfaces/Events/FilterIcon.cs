/*
 * Lists the icons a filter tree node can show. They cover structure and folder nodes, command and
 * alarm states, technology object kinds and block kinds.
 */
namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>The icon of a node of the event filter tree.</summary>
    public enum FilterIcon
    {
        /// <summary>
        /// Default is the zero value, so a FilterIcon field that is never assigned shows Default.
        /// </summary>
        Default,
        Structure,
        FolderView,
        NormalStates,
        ErrorStatesLeaf,
        CommandAbortedLeaf,
        CommandCamPositioner,
        AlarmsStatusLeaf,
        AlarmsEvent,
        AlarmsEventLeaf,
        AxisSimple,
        SynchronousAxisSimple,
        SpindleAxisSimple,
        ExternalEncoder,
        LeadingAxisProxy,
        MeasuringInput,
        OutputCam,
        CamTrack,
        Cam,
        CamPolynomial,
        CamCircular,
        CamCircularPolynomial,
        Kinematics,
        Interpreter,
        InterpreterMapping,
        InterpreterProgram,
        OB,
        FB,
        FC,
        BE,
        BL
    }
}
