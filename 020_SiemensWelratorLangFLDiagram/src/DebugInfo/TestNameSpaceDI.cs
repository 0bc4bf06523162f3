/*
 * Declares an empty internal class with no members.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal class TestNameSpaceDI
    {
    }
}
