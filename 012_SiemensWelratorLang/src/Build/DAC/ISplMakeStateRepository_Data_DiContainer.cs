/*
 * Combines the service needs of CoreObjectMapper and SplMakeStateDataAccessMapper into one
 * interface, which also supplies a make state data access mapper.
 */
using JetBrains.Annotations;

namespace Siemens.Welrator.Lang.Build.DAC
{ 
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal interface ISplMakeStateRepository_Data_DiContainer : CoreObjectMapper.IServices,
        SplMakeStateDataAccessMapper.IServices
    {
         DACPrivate.ISplMakeStateDataAccessMapper DataAccessMapper { get; }
    }
}
