using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.TextBrowsables
{
    /// <summary>
    /// The comment browsable, as its users call it.
    /// </summary>
    internal interface ICommentBrowsable
    {
        IVarLineStorage VarLineStorage { get; }
        IVarTableStorage VarTableStorage { get; }
    }
}
