/*
 * Extends the service needs of SplMakeDependencyRepository and supplies the
 * ISplMakeDependencyRepository instance itself.
 */
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Build.DOLInternal;

namespace Siemens.Welrator.Lang.Build.DOL
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal interface ISplMakeDependencyRepository_DiContainer : SplMakeDependencyRepository.IServices 
    {
        ISplMakeDependencyRepository SplMakeDependencyRepository { get; }
    }
}
