/*
 * Extends the service needs of SplMakeStateRepository and supplies the ISplMakeStateRepository
 * instance itself.
 */
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Build.DOLInternal;

namespace Siemens.Welrator.Lang.Build.DOL
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal interface ISplMakeStateRepository_DiContainer : SplMakeStateRepository.IServices
    {
        ISplMakeStateRepository SplMakeStateRepository { get; }
    }
}
