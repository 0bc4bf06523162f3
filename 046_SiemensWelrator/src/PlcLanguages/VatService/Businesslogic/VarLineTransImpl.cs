/*
 * Declares an internal class with no members in this namespace.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal class VarLineTransImpl
    {
    }
}
