/*
 * Declares an empty interface that asks no members of its implementers.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram
{
    public interface IGateType
    {
    }
}
