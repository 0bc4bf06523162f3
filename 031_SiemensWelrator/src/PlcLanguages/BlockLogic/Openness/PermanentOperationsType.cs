/*
 * Two operation phases: PreOperations is zero and PostOperations is one.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public enum PermanentOperationsType
    {
        PreOperations = 0,
        PostOperations
    }
}
