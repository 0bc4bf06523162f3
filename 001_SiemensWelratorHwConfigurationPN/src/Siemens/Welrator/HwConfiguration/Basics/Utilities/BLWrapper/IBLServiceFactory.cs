using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>Gives the business logic service of the name for an object.</summary>
    public interface IBLServiceFactory
    {
        IBLService GetBLService<TBehavior>(IConfigBase configObject, string blServiceName) where TBehavior : IBaseBehavior;
    }
}
