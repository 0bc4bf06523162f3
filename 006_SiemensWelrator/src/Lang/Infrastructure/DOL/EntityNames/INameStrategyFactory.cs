/*
 * Declares a factory with seven Create methods, each returning a separate INameStrategy for one
 * naming part: root name, entity name, device name, version, root type, absolute name or
 * program-unit prefix.
 */
using Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames
{
    internal interface INameStrategyFactory
    {
        INameStrategy CreateRootNameStrategy();
        INameStrategy CreateEntityNameStrategy();
        INameStrategy CreateDeviceNameStrategy();
        INameStrategy CreateEntityVersionStrategy();
        INameStrategy CreateRootTypeStrategy();
        INameStrategy CreateAbsoluteNameStrategy();
        INameStrategy CreateProgramUnitPrefixStrategy();
    }
}
