/*
 * Exposes one read-only flag telling whether expert mode is active.
 */
namespace Siemens.Welrator.Lang.VatService.Businesslogic
{
    internal interface IExpertModeProvider
    {
        bool IsExpertModeActive { get; }
    }
}
