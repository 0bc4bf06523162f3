/*
 * Resolves a name conflict and holds the chosen import behaviour.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal interface INameConflictResolver 
    {
        bool ResolveNameConflict();
        ImportBehaviour ImportBehaviour { get; set; }
    }
}
