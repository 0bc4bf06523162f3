/*
 * Combines the service needs of CoreObjectMapper and SplMakeDependencyDataAccessMapper into one
 * interface, which also supplies a make dependency data access mapper.
 */
using JetBrains.Annotations;

namespace Siemens.Welrator.Lang.Build.DAC
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal interface ISplMakeDependencyRepository_Data_DiContainer : CoreObjectMapper.IServices,
        SplMakeDependencyDataAccessMapper.IServices
    {
         DACPrivate.ISplMakeDependencyDataAccessMapper DataAccessMapper { get; }
    }
}
