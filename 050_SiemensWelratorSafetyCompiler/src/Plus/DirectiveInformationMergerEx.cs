/*
 * Declares a public class with no fields, methods or other members.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus
{
    public class DirectiveInformationMergerEx
    {
    }
}
