using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Intercepts Operational-facade exports and shapes output.</summary>
    [PublicUse]
    public interface IAldeDorExportInterceptor
    {
        /// <summary>Asks to modify export by member.</summary>
        AldeDorExportOptions InterceptMemberExport(IMember member);
    }
}
