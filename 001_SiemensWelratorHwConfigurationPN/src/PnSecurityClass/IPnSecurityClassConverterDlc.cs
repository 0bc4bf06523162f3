namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnSecurityClass
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Converts the security-class attributes of an object from an older version, with an exchangeable helper and initializer.</summary>
    public interface IPnSecurityClassConverterDlc
    {
        IPnSecurityClassSyncAttributeInitializerHelper InitializerHelper { get; set; }

        IPnSecurityClassSyncAttributeInitializer Initializer { get; set; }

        bool Convert(ICoreObject objectToConvert);
    }
}
