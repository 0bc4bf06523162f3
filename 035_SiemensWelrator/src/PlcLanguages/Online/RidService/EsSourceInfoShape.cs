#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Online.RidService
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Shape of the source information held in an ES.
    /// </summary>
    [PublicUse]
    public enum EsSourceInfoShape
    {
        ConstantsGlobal,

        PlcContent,

        TypeInstanceMapping
    }
}
