/*
 * Gives read-only access to one IVatInputParser instance.
 */
using Siemens.Welrator.Lang.VatService.Businesslogic.InputParser;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    internal interface IAccessInputParser
    {
        IVatInputParser InputParser { get; }
    }
}
