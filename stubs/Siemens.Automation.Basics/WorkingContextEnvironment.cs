// Stands in for the host framework's Siemens.Automation.Basics.WorkingContextEnvironment: the kind of
// environment a working context belongs to (the project, or a library).
namespace Siemens.Automation.Basics
{
    public enum WorkingContextEnvironment
    {
        Project = 0,
        LibraryWorkingContext = 5,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DocumentEnvironment = 6,
        Engineering = 7,
        FactoryCacheBuilder = 8,
        ForceMonitoring = 9,
        GlobalLibrary = 10,
        HostArea = 11,
        InternalLibrary = 12,
        Live = 13,
        NortaVel = 14,
        PLCSIM = 15,
        ProblemContext = 16,
        ProjectView = 17,
        Server = 18,
        SharedLibrary = 19,
        StandaloneLibraryEnvironment = 20,
        TIA = 21,
        VBEApplication = 22,
        Offline = 23,
        Persistence = 24,
        MaxEnvironment = 25,
        ViewFrame = 26,
        VC = 27,
        Standalone = 28,
        SW_TIA_DimV2 = 29,
        DesignerView = 30,
        ExecutionVelraRa = 31,
        StandardApplication = 32,
        ProjectNavigation = 33,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Application = 34,
        CoreObjectAggregation = 35,
        DataAccess = 36,
        ESafetyObject = 37,
        Tia = TIA,
    }
}
