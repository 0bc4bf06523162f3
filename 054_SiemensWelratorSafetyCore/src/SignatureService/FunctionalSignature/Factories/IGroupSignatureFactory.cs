using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    /// <summary>
    /// Instantiates FS group objects.
    /// </summary>
    internal interface IGroupSignatureFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="OnlineGroupSignatureRepositoryId"/>.
        /// </summary>
        /// <param name="unspecificCpu"></param>
        /// <returns></returns>
        OnlineGroupSignatureRepositoryId CreateOnlineGroupSignatureRepositoryId(IUnspecificCpu unspecificCpu);
    }
}
