namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnSecurityClass
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Adds the security-class synchronization attributes to an object that is converted from an older version.</summary>
    public interface IPnSecurityClassSyncAttributeInitializer
    {
        void Initialize(ICoreObject objectToConvert, IPnSecurityClassSyncAttributeInitializerHelper initializerHelper);
    }
}
