/*
 * Callback interface with a single method that generates a command.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal interface IParentControlCallback
    {
        void GenerateCommand();
    }
}
