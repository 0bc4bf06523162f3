/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class DocumentFlags
    {
    }
}
