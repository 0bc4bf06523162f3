/*
 * An empty class in the block logic namespace, with no members.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class BlockRole
    {
    }
}
