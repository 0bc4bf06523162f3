/*
 * Declares an internal class with no members, so it carries no state or behavior.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class SchemaResource
    {
    }
} // namespace
