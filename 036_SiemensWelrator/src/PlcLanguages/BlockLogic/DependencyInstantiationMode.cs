namespace Siemens.Welrator.PlcLanguages.BlockLogic;

/// <summary>
/// Passed to CheckAndCorrectDependenciesOfInstance to decide whether an existing instance is reused
/// or a new one is created.
/// </summary>
public enum DependencyInstantiationMode 
{ 
    Create,
    Update,
    Discard,
    Upload,
    Import,
    Compile,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    AlwaysLinking = 6,
    AlwaysReload = 7,
    CheckFromIIT = 8,
    Extend = 9,
    InstanceTypeVersion = 10,
    InstantiateAllVersionsWhichAreNotInstantiated = 11,
    Replace = 12,
    SourceToLatest = 13,
    SourceToProtected = 14,
    SystemDefault = 15,
    Undefined = 16,
    WithoutApproval = 17,
    // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
    ForceDependent = 18,
    ManuallyScheduled = 19,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Default = 20,
    DelayedAutomaticRelease = 21,
    EditedModified = 22,
    ImmediateAutomaticRelease = 23,
    PassiveInstantiation = 24,
    SilentInstantiation = 25,
}
