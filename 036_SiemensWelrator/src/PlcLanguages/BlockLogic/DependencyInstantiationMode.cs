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
    Compile
}
