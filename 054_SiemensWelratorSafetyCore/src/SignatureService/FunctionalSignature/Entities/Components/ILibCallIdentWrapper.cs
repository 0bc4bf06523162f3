using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// The ident wrapper of a call of a library block.
    /// </summary>
    public interface ILibCallIdentWrapper : ILibBlockCallWrapper
    {
    }
}
