/*
 * Tells an import which ForceTableImportMode to apply.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    internal interface IVatImportConfiguration
    {
        ForceTableImportMode GetForceTableImportMode();
    }
}
